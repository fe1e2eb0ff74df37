/// <summary>
/// Enumerations naming eight prize kinds, five meteorite and five missile kinds, and the states of
/// asteroids, the animation manager and the meteorite.
/// </summary>
public enum PrizeType { PRIZE_A, PRIZE_B, PRIZE_C, PRIZE_D, PRIZE_E, PRIZE_F, PRIZE_G, PRIZE_H }

public enum MeteoriteType { METEORITE_A, METEORITE_B, METEORITE_C, METEORITE_D, METEORITE_E }

public enum MissileType { MISSILE_A, MISSILE_B, MISSILE_C, MISSILE_D, MISSILE_E }

public enum AsteroidState { FLYING, EVADING, DESTROYED }

public enum AnimationManagerState { FLYING, FIGHTING_ASTEROID, FIGHTING_METEORITE }

public enum MeteoriteState { IN_FIGHT, HIDE }
