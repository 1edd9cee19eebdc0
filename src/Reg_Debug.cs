/*
 * In debug builds, makes sure a Reg exists and copies the inspector's debug switches into it,
 * optionally picking a campaign and a quest by ID; release builds do nothing. AddComponent runs
 * Reg's Awake at once, so Reg.Instance is usable on the following lines.
 */
using System.Linq;
using UnityEngine;

public class Reg_Debug : MonoBehaviour
{
    public bool ForceOneBallType;
    public bool EnableFPSDisplay;
    public bool ForceMissionIntroSkip;
    public int ForceCampaignID = -1;
    public int ForceQuestID = -1;

    private void Awake()
    {
        if (Debug.isDebugBuild)
        {
            GameObject regObject = GameObject.Find("DontDestroyScripts");
            // A Reg is added to this object when no object named DontDestroyScripts exists, or
            // when that object has no Reg.
            if (regObject == null)
            {
                gameObject.AddComponent<Reg>();
            }
            else
            {
                Reg reg = regObject.GetComponent<Reg>();
                if (reg == null)
                {
                    gameObject.AddComponent<Reg>();
                }
            }

            Reg.Instance.ForceOneBallType = ForceOneBallType;
            Reg.Instance.EnableFPSDisplay = EnableFPSDisplay;
            Reg.Instance.ForceMissionIntroSkip = ForceMissionIntroSkip;
            // -1 means nothing is forced. The quest ID is looked up inside CurrentCampaign, so the
            // campaign must already be set by then.
            if (ForceCampaignID != -1)
            {
                Reg.Instance.CurrentCampaign = DatabaseManager.Instance.GetAllCampaigns().FirstOrDefault(q => q.CampaignID == ForceCampaignID);
            }
            if (ForceQuestID != -1)
            {
                Reg.Instance.CurrentQuest = Reg.Instance.CurrentCampaign.CampaignQuests.FirstOrDefault(q => q.QuestID == ForceQuestID);
            }
        }
    }
}
