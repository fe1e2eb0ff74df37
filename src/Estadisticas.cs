/*
 * Measures slot outcomes by simulation: five seconds after start it runs SlotGame.ApplyResult and
 * CheckWin one million times, then writes counts and rates to SlotGame.txt. The counters change
 * only through the public Add methods, so the report shows whatever calls them during those spins.
 * Per-symbol rates come from a 5 by 5 win table, and each prize rate sums the cells listed for
 * that prize in ChancesTable.instance.prizesCombination.
 */
using UnityEngine;
using System.IO;
using BE;
using System.Collections.Generic;

public class Estadisticas : MonoBehaviour
{

    private int jugadas;
    private int wilds;
    /// <summary>
    /// Rows are symbol indexes 0 to 4; columns are match counts 1 to 5, stored at index count minus
    /// 1.
    /// </summary>
    private int[,] ganadas = new int[5, 5];
    /// <summary>
    /// A relative path, resolved against the process's current working directory.
    /// </summary>
    private string path = "SlotGame.txt";
    private int simulations = 1000000;

    protected void Start()
    {
        Invoke("StartSimulation", 5f);
    }

    protected void StartSimulation()
    {
        // jugadas and the win table are reset before each run; wilds is not reset here.
        jugadas = 0;
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                ganadas[i, j] = 0;
            }
        }

        SlotGame slotGame = FindObjectOfType<SlotGame>();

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

        int prizeA = 0;
        int prizeB = 0;
        int prizeC = 0;
        int prizeD = 0;
        int prizeE = 0;
        int prizeF = 0;
        int prizeG = 0;
        int prizeH = 0;

        for (int i = 0; i < 5; i++)
        {
            fileWriter.WriteLine("Simbol {0}:", i + 1);
            fileWriter.WriteLine(" ");
            for (int j = 0; j < 5; j++)
            {
                // Rates divide by simulations, not by jugadas, with five decimals: 2500 wins gives
                // 0.25000%.
                fileWriter.WriteLine("{0} Combinaciones =  {1}. Success Rate: " + (100f * ganadas[i, j] / simulations).ToString("f5") + "%", j + 1, ganadas[i, j]);
            }

            fileWriter.WriteLine(" ");
            fileWriter.WriteLine(" ");
        }

        Dictionary<PrizeType, List<int[]>> prizesCombination = ChancesTable.instance.prizesCombination;

        // Each entry holds a symbol index and a 1-based match count, so an entry {2, 3} adds
        // ganadas[2, 2].
        foreach (int[] item in prizesCombination[PrizeType.PRIZE_A])
        {
            prizeA += ganadas[item[0], item[1] - 1];
        }

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_B])
        {
            prizeB += ganadas[item[0], item[1] - 1];
        }

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_C])
        {
            prizeC += ganadas[item[0], item[1] - 1];
        }

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_D])
        {
            prizeD += ganadas[item[0], item[1] - 1];
        }

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_E])
        {
            prizeE += ganadas[item[0], item[1] - 1];
        }

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_F])
        {
            prizeF += ganadas[item[0], item[1] - 1];
        }

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_G])
        {
            prizeG += ganadas[item[0], item[1] - 1];
        }

        foreach (int[] item in prizesCombination[PrizeType.PRIZE_H])
        {
            prizeH += ganadas[item[0], item[1] - 1];
        }

        fileWriter.WriteLine(" ");
        // The labels follow PRIZE_A to PRIZE_H in order; each rate is a percentage of all
        // simulated spins.
        fileWriter.WriteLine("prize15: " + 100f * prizeA / simulations);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize40: " + 100f * prizeB / simulations);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize50: " + 100f * prizeC / simulations);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize90: " + 100f * prizeD / simulations);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize160: " + 100f * prizeE / simulations);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize240: " + 100f * prizeF / simulations);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize400: " + 100f * prizeG / simulations);
        fileWriter.WriteLine(" ");
        fileWriter.WriteLine("prize1600: " + 100f * prizeH / simulations);

        // The five-wilds line is written only when at least one was counted.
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
        // symbol must be 0 to 4 and matchCount 1 to 5, or the array index is out of range.
        ganadas[symbol, matchCount - 1]++;
    }
}
