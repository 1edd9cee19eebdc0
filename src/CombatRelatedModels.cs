/*
 * Two plain property bags with no logic: one carries a queued attack's details, the other a damage
 * amount plus an effectiveness value.
 */
using Assets.Scripts.EntityComponents;
using UnityEngine;

public class AttackQueueInfo
{
    #region public handling

    public int AttackType { get; set; }
    public int GemColour { get; set; }
    public int NumberOfGemsCleared { get; set; }
    public bool IsSkillGem { get; set; }
    public int SkillBallSize { get; set; }
    public int AttackerCharacerID { get; set; }
    #endregion
}

public class DamageResultInfo
{
    #region public handling

    public int Damage { get; set; }
    public int DamageTypeEffectiveness { get; set; }
    #endregion
}
