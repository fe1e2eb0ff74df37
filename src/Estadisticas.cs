using UnityEngine;
using System.IO;
using BE;
using System.Collections.Generic;

/// <summary>
/// Spins the slot offline and writes hit counts and prize rates to SlotGame.txt in the working
/// directory.
/// </summary>
public class Estadisticas : MonoBehaviour
{

    private int jugadas;
    private int wilds;
    /// <summary>
    /// Indexed [symbol 0–4, matchCount − 1]. A match count outside 1–5 throws
    /// IndexOutOfRangeException in AddGanada.
    /// </summary>
    private int[,] ganadas = new int[5, 5];
    private string path = "SlotGame.txt";
    private int simulations = 1000000;

    protected void Start()
    {
        // Waits 5 seconds so the scene, including ChancesTable, is set up before the run.
        Invoke("StartSimulation", 5f);
    }

    protected void StartSimulation()
    {
        jugadas = 0;
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                ganadas[i, j] = 0;
            }
        }

        SlotGame slotGame = FindObjectOfType<SlotGame>();

        // All 1,000,000 spins run in one frame, so the game freezes until they finish.
        for (int i = 0; i < simulations; i++)
        {
            slotGame.ApplyResult();
            slotGame.CheckWin();
        }

        // Create a file to write to.
        StreamWriter fileWriter = File.CreateText(path);
        fileWriter.WriteLine("Cantidad de juegos = {0}:", jugadas);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("Las combinaciones deben ser consecutivas e iniciadas por el primer simbolo a la izquierda");
        fileWriter.WriteLine(" ");

        int prize150 = 0;
        int prize400 = 0;
        int prize500 = 0;
        int prize900 = 0;
        int prize1600 = 0;
        int prize2400 = 0;
        int prize4000 = 0;
        int prize16000 = 0;

        for (int i = 0; i < 5; i++)
        {
            fileWriter.WriteLine("Simbol {0}:", i + 1);
            fileWriter.WriteLine(" ");
            for (int j = 0; j < 5; j++)
            {
                // Rates divide by simulations, not by jugadas. For example, 1000 hits give
                // 0.10000%.
                fileWriter.WriteLine("{0} Combinaciones =  {1}. Success Rate: " + (100f * ganadas[i, j] / simulations).ToString("f5") + "%", j + 1, ganadas[i, j]);
            }

            fileWriter.WriteLine(" ");
            fileWriter.WriteLine(" ");
        }

        // Each entry is {symbol index, match count starting at 1}. The count is shifted down by
        // one to index ganadas.
        Dictionary<PrizeType, List<int[]>> prizesCombination = ChancesTable.instance.prizesCombination;

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_A])
        {
            prize150 += ganadas[item[0], item[1] - 1];
        }

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_B])
        {
            prize400 += ganadas[item[0], item[1] - 1];
        }

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_C])
        {
            prize500 += ganadas[item[0], item[1] - 1];
        }

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_D])
        {
            prize900 += ganadas[item[0], item[1] - 1];
        }

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_E])
        {
            prize1600 += ganadas[item[0], item[1] - 1];
        }

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_F])
        {
            prize2400 += ganadas[item[0], item[1] - 1];
        }

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_G])
        {
            prize4000 += ganadas[item[0], item[1] - 1];
        }

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_H])
        {
            prize16000 += ganadas[item[0], item[1] - 1];
        }

        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize15: " + 100f * prize150 / simulations);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize40: " + 100f * prize400 / simulations);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize50: " + 100f * prize500 / simulations);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize90: " + 100f * prize900 / simulations);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize160: " + 100f * prize1600 / simulations);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize240: " + 100f * prize2400 / simulations);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize400: " + 100f * prize4000 / simulations);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize1600: " + 100f * prize16000 / simulations);

        // The wild count is not reset at the start of a run, so it holds the total since the
        // object started.
        if (wilds > 0)
        {
            fileWriter.WriteLine(" ");
            fileWriter.WriteLine(" ");
            fileWriter.WriteLine("Five in a Row Wilds: " + wilds);
            fileWriter.WriteLine(" ");
        }

        fileWriter.Close();

        print("FINISH!!!!");
    }
    public void AddJugada()
    {
        jugadas++;
    }
    public void AddFiveWilds()
    {
        wilds++;
    }
    public void AddGanada(int symbol, int matchCount)
    {
        ganadas[symbol, matchCount - 1]++;
    }
}
