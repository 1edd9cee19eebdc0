/// <summary>
/// A character's place in its evolution chain, as the data's EvolutionLevel values give it.
/// </summary>
public enum eCharacterEvolutionLevels
{
    Base = 1,
    FirstEvolution = 2,
}
