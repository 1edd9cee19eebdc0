/*
 * Sets up the match and turns destroyed ball lines into queued attacks. Awake resets and loads the
 * shared Reg state, creates the object pools and subscribes to the line-destroyed message. Start
 * prepares the line canvas, camera and team panel, then starts the intro. When a line is
 * destroyed, the handler shows a pooled count label, adds attack entries with interface previews
 * to Reg.Instance.AttackQueue, and pops up a portrait for each activated skill ball. The remaining
 * methods pass ball spawning, line tracking and debug touch simulation to BallSpawner and
 * BallLineTracker.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

public class GameManager : MonoBehaviour {

    static GameManager _gameManager = null;
    
    /// <summary>
    /// Assigned in the Inspector; CreateNewBallWave and CreateMagicBall forward to it.
    /// </summary>
    public BallSpawner BallSpawner;
    /// <summary>
    /// Assigned in the Inspector; the finger simulation calls and ForceClearDrawingLine go through
    /// it.
    /// </summary>
    public BallLineTracker BallLineTracker;
    public static GameManager Instance
    {
        get
        {
            return _gameManager;
        }
    }

    private Camera _mainCamera;
    
    void Awake() {
        // A second instance logs an error but still replaces the static reference.
        if (_gameManager != null) {
            Debug.LogError(this.name + ": error: already initialized", this);
        }
        _gameManager = this;

        Input.multiTouchEnabled = false;
        // The reset runs before Load, so loaded values land on freshly reset properties.
        Reg.Instance.ResetProperties();
        Reg.Instance.Load();
        // The pools are created in Awake, so they exist before Start runs.
        SetupObjectPools();

        // These are set after Load, so the balancing defaults replace whatever Load put in these
        // two properties.
        Reg.Instance.MinNumberOfBallsOnScreen = Constants.BalancingNumbers.DefaultMinNumberOfBallsOnScreen;
        Reg.Instance.PlayerAttackPanelDelay = Constants.BalancingNumbers.DefaultPlayerAttackPanelDuration;

        //REGISTER MESSAGE INTERESTS
        Messenger.AddListener<BallLineDestroyedMessage>(Constants.Messages.Balls_Line_Destroyed_Started.ToString(), Balls_Line_Destroyed_Started);
    }

    void Start() {
       VectorLine.canvas.sortingOrder = 130;
       VectorLine.canvas.gameObject.layer = LayerMask.NameToLayer("Default");
       _mainCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
       Reg.Instance.CurrentDungeonFloor = 1;
       // The team panel is built before the intro sequence starts.
       GameScene_InterfaceManager.Instance.SetupPlayerTeamPanel();
       RunGameIntroTween();
    }

    protected void OnDestroy() {
        if (_gameManager != null) {
            _gameManager = null;
        }
    }

    /// <summary>
    /// Create an object pool for each each prefab requiring pooling.
    /// </summary>
    private void SetupObjectPools()
    {
        ObjectPooler.Instance.AddNewGroupToPool("GameBall", 100);
        ObjectPooler.Instance.AddNewGroupToPool("TextBallExplodeCount", 100);
        ObjectPooler.Instance.AddNewGroupToPool("Effect_Ball_Destroyed", 60);
        ObjectPooler.Instance.AddNewGroupToPool("AttackQueue_Item_Compact", 10);
        ObjectPooler.Instance.AddNewGroupToPool("AttackQueue_Item", 10);
        ObjectPooler.Instance.AddNewGroupToPool("Effect_Enemy_Attack_Regular", 10);
        ObjectPooler.Instance.AddNewGroupToPool("Effect_Player_Attack_Regular", 10);
        ObjectPooler.Instance.AddNewGroupToPool("Text_Damage_Player_Regular", 10);
        ObjectPooler.Instance.AddNewGroupToPool("Effect_Enemy_Death_End", 10);
        ObjectPooler.Instance.AddNewGroupToPool("Text_Damage_Strength", 10);
        ObjectPooler.Instance.AddNewGroupToPool("Gskill_CharacterPopup", 10);
        ObjectPooler.Instance.AddNewGroupToPool("Effect_Player_Heal", 3);
        ObjectPooler.Instance.AddNewGroupToPool("Effect_Buff_AttackUp", 4);
        
    }
    /// <summary>
    /// Starts the opening game scene animtion. Sets the timescale correctly
    /// </summary>
    public void RunGameIntroTween()
    {
        Reg.Instance.PlayingCutscene = true;

        // A time scale of 4 runs scaled-time motion four times faster, including DOTween tweens on
        // their default settings, so the intro plays through quickly. A scale of 1 is normal
        // speed.
        if (Reg.Instance.ForceMissionIntroSkip)
        {
            Time.timeScale = 4;
        } else
        {
            Time.timeScale = 1f;
        }
        
        GameScene_InterfaceManager.Instance.RunIntroSequence();
    }
    
    void Balls_Line_Destroyed_Started(BallLineDestroyedMessage message)
    {

        //Show the new 'total ball' counter
        GameObject ballClearedTextObj = ObjectPooler.Instance.GetPooledObject("TextBallExplodeCount");
        ballClearedTextObj.gameObject.SetActive(true);
        TextMeshPro ballText = ballClearedTextObj.GetComponent<TextMeshPro>();
        ballText.text = message.NumberBallsDestroyed.ToString();
        // Pooled labels come back after fading to alpha 0, so the colour is reset to opaque white
        // before reuse.
        ballText.color = new Color(1, 1, 1, 1);
        ballClearedTextObj.transform.position = new Vector3(message.LastBallDestroyedPosition.x, message.LastBallDestroyedPosition.y + 0.1f);
        // Timeline: wait 0.4 s, grow the font to 9 over 0.3 s, hold for 0.7 s, then fade out and
        // shrink to 3 together over 0.1 s. The label is deactivated for reuse at 1.5 s. OutQuart
        // is set on the sequence as a whole.
        Sequence ballClearedTextAni = DOTween.Sequence();
        ballClearedTextAni.AppendInterval(0.4f);
        ballClearedTextAni.Append(ballText.DOFontSize(9, 0.3f));
        ballClearedTextAni.AppendInterval(0.7f);
        ballClearedTextAni.Append(ballText.DOFade(0, 0.1f));
        ballClearedTextAni.Join(ballText.DOFontSize(3, 0.1f));
        ballClearedTextAni.AppendCallback(()=>{
            ballClearedTextObj.gameObject.SetActive(false);
        });
        ballClearedTextAni.SetEase(Ease.OutQuart);
        ballClearedTextAni.Play();

        // A line queues at most one regular or heal attack, however many plain balls it holds; it
        // is created when the loop reaches the first plain ball. Each activated skill ball adds
        // its own entry. Example: a 5-ball line whose first ball is an activated skill ball queues
        // the skill attack, then one regular attack, both with NumberOfGemsCleared 5.
        bool alreadyCreatedAttackSlot = false;
        for(int i = 0; i <  message.GameBallsInLine.Count; i++){
            if(message.GameBallsInLine[i].IsSkillBall() != true)
            {
                if (alreadyCreatedAttackSlot == false)
                {
                    alreadyCreatedAttackSlot = true;
                    AttackQueueInfo regularAttack = new AttackQueueInfo();
                    // Heart-coloured lines queue a heal instead of a damage attack.
                    if (message.BallColourDestroyed == Constants.ElementColours.Heart)
                    {
                        regularAttack.AttackType = Constants.AttackTypes.HealGem;
                    } else
                    {
                        regularAttack.AttackType = Constants.AttackTypes.RegularAttack;
                    }

                    regularAttack.GemColour = message.BallColourDestroyed;
                    regularAttack.IsSkillGem = false;
                    // Regular attacks are credited to the team character in slot 0, and the
                    // chained call expects such a character to exist.
                    regularAttack.AttackerCharacerID = Reg.Instance.CurrentGameTeamCharacters.Where(q => q.GetSlotNumber() == 0).FirstOrDefault().GetCharacterID();
                    // Counts every ball in the line, skill balls included.
                    regularAttack.NumberOfGemsCleared = message.GameBallsInLine.Count();
                    GameScene_InterfaceManager.Instance.AddAttackPanelCompactPreview(regularAttack);
                    Reg.Instance.AttackQueue.Add(regularAttack);
                }
            } else {
                // Skill balls that are not activated add nothing.
                if (message.GameBallsInLine[i].GetSkillBallActivated())
                {
                    AttackQueueInfo skillAttack = new AttackQueueInfo();
                    skillAttack.AttackType = Constants.AttackTypes.SkillGemAttack;
                    skillAttack.GemColour = message.BallColourDestroyed;
                    skillAttack.IsSkillGem = true;
                    skillAttack.SkillBallSize =  message.GameBallsInLine[i].GetSkillBallSize();
                    skillAttack.NumberOfGemsCleared = message.GameBallsInLine.Count();
                    skillAttack.AttackerCharacerID = message.GameBallsInLine[i].GetRelatedCharacterID();
                    GameScene_InterfaceManager.Instance.AddAttackPanelCompactPreview(skillAttack);
                    Reg.Instance.AttackQueue.Add(skillAttack);
                    MasterAudio.PlaySound("gskill_activated");
                    GameObject gSkillPopup = ObjectPooler.Instance.GetPooledObject("Gskill_CharacterPopup");
                    gSkillPopup.transform.position = message.GameBallsInLine[i].transform.position;
                    gSkillPopup.GetComponent<SpriteRenderer>().SetSprite("character_sprite_" + message.GameBallsInLine[i].GetRelatedCharacterSpriteIndex());
                    gSkillPopup.gameObject.SetActive(true);
                    // Starts at zero height, so the portrait grows out to a uniform scale of 1.3
                    // over 0.5 s, holds for 0.5 s, then is deactivated.
                    gSkillPopup.transform.localScale = new Vector3(1, 0);
                    Sequence skillPopupSeq = DOTween.Sequence();
                    skillPopupSeq.Append(gSkillPopup.transform.DOScale( 1.3f, 0.5f));   
                    skillPopupSeq.AppendInterval(0.5f);
                    skillPopupSeq.AppendCallback(()=>{
                        gSkillPopup.gameObject.SetActive(false);
                    });
                    // Reset after queuing so the same skill ball does not queue again.
                    message.GameBallsInLine[i].ResetSkillBall();
                }
            }
        }

    }

    public void CreateNewBallWave()
    {
        BallSpawner.CreateNewBallWave();
    }

    public int GetTotalNumberOfBallsInLine(){
        
        
        if(Reg.Instance.CurrentBallsInLine.Count ==0){
            return 0;
        }
        
        return Reg.Instance.CurrentBallsInLine.Count;
        
    }

    public void CreateMagicBall(Vector2 targetPosition, int numberCleared)
    {
        BallSpawner.CreateMagicBall(targetPosition, numberCleared);
    }

    //Simualte finger detection for debug purposes
    public void SimulateFingerDragging(GameBall ball)
    {
        BallLineTracker.SimulateFingerDragging(ball);
    }

    public void SimulateFingerReleased(Vector2 releasePosition)
    {
        BallLineTracker.SimulateFingerReleased(releasePosition);
    }

    public void SimulateFingerCancel()
    {
        // The line is emptied first, so the simulated release at the origin sees no balls.
        Reg.Instance.CurrentBallsInLine.Clear();
        SimulateFingerReleased(Vector2.zero);
    }
    
    public void ForceClearDrawingLine()
    {
        BallLineTracker.ForceClearDrawingLine();
    }
    
    public void PrintDebug(string message)
    {
        // Debug.isDebugBuild is true in the editor and in development builds, so release builds
        // print nothing.
        if (Debug.isDebugBuild)
        {
            print(message);
        }
    }

}
