/*
 * Controls one coloured physics ball in a line-linking board. The ball becomes interactable when
 * it touches a collider tagged BallSpawner. While the player drags, input callbacks switch it
 * between selected, linked and default looks by changing scale, sorting order and sprite.
 * SetBallSkill turns it into a sized skill ball tied to the team member in the lowest slot, which
 * becomes active on the next line-destroyed message. Pause and resume messages freeze and release
 * its rigidbody. SetBallKilled spawns a pooled burst effect, lowers Reg's ball count and
 * deactivates the object. ResetSkillBall and SetBallStateDefault put the ball back to its plain
 * look so it can be used again.
 */
using System.Linq;
using UnityEngine;
using DarkTonic.MasterAudio;
public class GameBall : MonoBehaviour {
    public float ColliderOverlapRadius;
    public SpriteRenderer BallSpriteRenderer;
    public SpriteRenderer SkillCharacterIconRenderer;

    /// <summary>
    /// Holds -1 until SetBallType assigns a colour.
    /// </summary>
    private int _ballColour;

    private Transform _effectBallSelected;
    private Transform _effectBallSelectedCombo;

    private bool _isLinked;
    private bool _isSelected;
    private int _positionInLine;

    private bool _isInteractable;
    private int _baseSpriteIndex;
    private bool _leftSpawnArea;

    /// <summary>
    /// The starting sort order and scales are captured in Awake so every highlighted look can be
    /// undone exactly.
    /// </summary>
    private int _originalLayerOrder;
    private float _originalTransformScale;
    private float _originalRenderSpriteScale;

    private Rigidbody2D _rigidbody2D;
    private RigidbodyPause _rigidbodyPause;

    private bool _isSkillBall;
    private bool _skillBallIsActive;
    /// <summary>
    /// A value of -1 means no character is linked, which is the case for plain balls.
    /// </summary>
    private int _relatedCharacterSpriteIndex = -1;
    private int _relatedCharacterID = -1;
    private int _skillBallSize = 0;

    private void Awake() {
        _ballColour = -1;

        _rigidbody2D = GetComponent<Rigidbody2D>();
        _rigidbodyPause = GetComponent<RigidbodyPause>();

        // FindChild needs these named children. If either is missing, the following SetActive call
        // throws.
        _effectBallSelected = transform.FindChild("Effect_Ball_Selected");
        _effectBallSelected.gameObject.SetActive(false);
        _effectBallSelectedCombo = transform.FindChild("Effect_Ball_Selected_Combo");
        _effectBallSelectedCombo.gameObject.SetActive(false);

        _originalLayerOrder = BallSpriteRenderer.sortingOrder;
        _originalRenderSpriteScale = BallSpriteRenderer.transform.localScale.x;
        _originalTransformScale = transform.localScale.x;
    }

    private void OnDisable() {
        if (!base.gameObject.activeInHierarchy) {
            return;
        }

        Messenger.RemoveListener<GenericMessage>(Constants.Messages.Global_GamePaused.ToString(), OnPaused);
        Messenger.RemoveListener<GenericMessage>(Constants.Messages.Global_GameResumed.ToString(), OnResumed);
        Messenger.RemoveListener<BallLineDestroyedMessage>(Constants.Messages.Balls_Line_Destroyed_Ended.ToString(), SetSkillBallInteractable);

        // Called with its default argument, this also fades the sprite to half alpha.
        SetInteractable(false);
        _leftSpawnArea = false;
        _isLinked = false;
        _isSelected = false;
        SetBallStateDefault();
    }

    private void OnEnable() {
        Messenger.AddListener<GenericMessage>(Constants.Messages.Global_GamePaused.ToString(), OnPaused);
        Messenger.AddListener<GenericMessage>(Constants.Messages.Global_GameResumed.ToString(), OnResumed);
        Messenger.AddListener<BallLineDestroyedMessage>(Constants.Messages.Balls_Line_Destroyed_Ended.ToString(), SetSkillBallInteractable);

        // UnPause only runs while the game is running. Otherwise the rigidbody waits for the
        // resume message.
        if (Reg.Instance.GameRunning) {
            _rigidbodyPause.UnPause();
        }
    }

    private void OnPaused(GenericMessage message) {
        _rigidbodyPause.Pause();
    }

    private void OnResumed(GenericMessage message) {
        _rigidbodyPause.UnPause();
    }

    public void SetBallType(int ballType) {
        // A single-argument call uses the colour as the sprite index as well.
        this.SetBallType(ballType, ballType);
    }

    public void SetBallSkill(int numberCleared) {
        _isSkillBall = true;
        _skillBallIsActive = false;

        // The cleared count sets the size: 6–7 gives 1, 8–9 gives 2, 10–11 gives 3 and 12 or more
        // gives 4. For example, 9 cleared gives size 2 and scale 0.8. Below 6 the earlier size is
        // kept, which is 0 after ResetSkillBall.
        if (numberCleared == 6 || numberCleared == 7) {
            _skillBallSize = 1;
        }
        if (numberCleared == 8 || numberCleared == 9) {
            _skillBallSize = 2;
        }
        if (numberCleared == 10 || numberCleared == 11) {
            _skillBallSize = 3;
        }
        if (numberCleared >= 12) {
            _skillBallSize = 4;
        }

        UpdateTransformScaleFromBallSize();

        // The lowest slot number is taken as the leader. The team list must not be empty, or
        // firstPlayer is null and the next calls throw.
        Entity_Player firstPlayer = Reg.Instance.CurrentGameTeamCharacters.OrderBy(q => q.GetSlotNumber()).FirstOrDefault();

        SkillCharacterIconRenderer.gameObject.SetActive(true);
        SkillCharacterIconRenderer.SetSprite("character_gskill_" + firstPlayer.GetSpriteIndex());
        _relatedCharacterSpriteIndex = firstPlayer.GetSpriteIndex();
        _relatedCharacterID = firstPlayer.GetCharacterID();

        // The ball takes the leader's element as both its colour and its sprite index.
        SetBallType(firstPlayer.GetElementalType());

    }

    /// <summary>
    /// Sizes outside 1–4, including 0, leave the current scale unchanged.
    /// </summary>
    private void UpdateTransformScaleFromBallSize() {
        if (_skillBallSize == 1) {
            base.transform.localScale = new Vector3(0.70f, 0.70f);
        }
        if (_skillBallSize == 2) {
            base.transform.localScale = new Vector3(0.8f, 0.8f);
        }
        if (_skillBallSize == 3) {
            base.transform.localScale = new Vector3(0.9f, 0.9f);
        }
        if (_skillBallSize == 4) {
            base.transform.localScale = new Vector3(1, 1);
        }
    }

    private void SetSkillBallInteractable(BallLineDestroyedMessage message) {
        // Only a skill ball that is not yet active reacts. Plain balls ignore the message.
        if (IsSkillBall() && _skillBallIsActive == false) {
            _skillBallIsActive = true;
        }
    }

    public bool GetSkillBallActivated() {
        return _skillBallIsActive;
    }

    public bool IsSkillBall() {
        return _isSkillBall;
    }

    public int GetSkillBallSize() {
        return _skillBallSize;
    }

    public void SetBallType(int ballType, int spriteIndex) {
        _ballColour = ballType;
        // Colour and sprite index can differ when the two-argument form is used. Later sprite
        // swaps use the stored index.
        _baseSpriteIndex = spriteIndex;
        BallSpriteRenderer.SetSprite("BallTilemap_" + spriteIndex);
    }

    public int GetBallType() {
        return _ballColour;
    }

    public void SetInteractable(bool interactable, bool setAlphaFaded = true) {
        _isInteractable = interactable;

        // The sprite fades only when interactivity is turned off and fading is requested. All
        // other cases restore full opacity.
        if (interactable == false && setAlphaFaded == true) {
            this.BallSpriteRenderer.color = new Color(1, 1, 1, 0.5f);
        }
        else {
            this.BallSpriteRenderer.color = new Color(1, 1, 1, 1);
        }
    }

    public bool IsInteractable(bool includeSpawnArea = true) {
        // By default a ball counts as interactable only after it has also left the spawn area.
        return (includeSpawnArea) ? _isInteractable && _leftSpawnArea : _isInteractable;
    }

    public bool HasLeftSpawnArea() {
        return _leftSpawnArea;
    }

    public void SetHasLeftSpawnArea(bool hasLeftSpawnArea) {
        _leftSpawnArea = hasLeftSpawnArea;
    }

    public void SetBallKilled(bool forceExtraTime = false, bool playSoundEffect = true) {
        // The burst comes from the pool and is placed where this ball is. Its fragment colour
        // follows the ball colour, and an unmatched colour keeps the pooled effect's previous
        // start colour.
        var destroyedEffect = ObjectPooler.Instance.GetPooledObject("Effect_Ball_Destroyed");
        destroyedEffect.transform.position = this.transform.position;

        var fragments = destroyedEffect.transform.FindChild("Fragments").GetComponent<ParticleSystem>();
        if (_ballColour == Constants.ElementColours.Red) {
            fragments.startColor = Color.red;
        }
        else if (_ballColour == Constants.ElementColours.Green) {
            fragments.startColor = Color.green;
        }
        else if (_ballColour == Constants.ElementColours.Blue) {
            fragments.startColor = UnityHelper.ConvertHexToColor("0061FFFF");
        }
        else if (_ballColour == Constants.ElementColours.Yellow) {
            fragments.startColor = Color.yellow;
        }

        destroyedEffect.gameObject.SetActive(true);

        if (playSoundEffect) {
            MasterAudio.PlaySound("ball_destroyed");
        }

        // The shared ball count drops before deactivation, and deactivation then triggers
        // OnDisable.
        Reg.Instance.NumberOfBalls--;
        this.gameObject.SetActive(false);
    }

    public int GetRelatedCharacterID() {
        return _relatedCharacterID;
    }

    public int GetRelatedCharacterSpriteIndex() {
        return _relatedCharacterSpriteIndex;
    }

    public void OnInputClick(int positionInLine) {
        // Appends to Reg's shared line list. The selected look uses the position stored by the
        // last OnInputEnter.
        Reg.Instance.CurrentBallsInLine.Add(this);
        SetSpriteAsSelected();
    }

    public void OnInputRelease() {
        _effectBallSelected.gameObject.SetActive(false);
        _effectBallSelectedCombo.gameObject.SetActive(false);
    }

    public void OnInputEnter(int count) {
        // The position chosen here later sets the combo effect and the linked sort order.
        _positionInLine = count;
        SetSpriteAsSelected();
    }

    public void OnInputExit() {
        SetSpriteAsLinked();
    }

    public void SetBallStateDefault() {
        // The base scale is restored first, then a skill ball's size scale is applied over it.
        transform.localScale = new Vector3(_originalTransformScale, _originalTransformScale);

        if (_isSkillBall) {
            UpdateTransformScaleFromBallSize();
        }

        BallSpriteRenderer.transform.localScale = new Vector3(_originalRenderSpriteScale, _originalRenderSpriteScale);
        SkillCharacterIconRenderer.transform.localScale = new Vector3(_originalRenderSpriteScale, _originalRenderSpriteScale);

        BallSpriteRenderer.sortingOrder = _originalLayerOrder;
        BallSpriteRenderer.SetSprite("BallTilemap_" + _baseSpriteIndex);

        _effectBallSelected.gameObject.SetActive(false);
        _effectBallSelectedCombo.gameObject.SetActive(false);
    }

    public void ResetSkillBall() {
        // Clears every skill field and restores the base scale. Hiding the icon keeps a reused
        // ball from still showing a character.
        _isSkillBall = false;
        _skillBallIsActive = false;
        _skillBallSize = 0;

        transform.localScale = new Vector3(_originalTransformScale, _originalTransformScale);
        SkillCharacterIconRenderer.transform.localScale = new Vector3(_originalRenderSpriteScale, _originalRenderSpriteScale);
        SkillCharacterIconRenderer.gameObject.SetActive(false);
    }

    private void SetSpriteAsSelected() {
        // A selected ball grows by 0.3. Sort order 120 draws it above linked balls, whose order is
        // 100 plus their position.
        BallSpriteRenderer.transform.localScale = new Vector3(_originalRenderSpriteScale + 0.3f, _originalRenderSpriteScale + 0.3f);
        SkillCharacterIconRenderer.transform.localScale = new Vector3(_originalRenderSpriteScale + 0.3f, _originalRenderSpriteScale + 0.3f);
        BallSpriteRenderer.sortingOrder = 120;
        BallSpriteRenderer.SetSprite("BallTilemap_Selected_" + _baseSpriteIndex);

        // Positions up to 3 show the plain selection effect, and positions above 3 switch to the
        // combo effect. For example, the fourth ball in a line gets the combo effect.
        if (_positionInLine <= 3) {
            _effectBallSelected.gameObject.SetActive(true);
            _effectBallSelectedCombo.gameObject.SetActive(false);
        }

        if (_positionInLine > 3) {
            _effectBallSelected.gameObject.SetActive(false);
            _effectBallSelectedCombo.gameObject.SetActive(true);
        }
    }

    private void SetSpriteAsLinked() {
        // A linked ball grows by 0.1. Its sort order of 100 plus its position draws later balls
        // above earlier ones.
        _effectBallSelected.gameObject.SetActive(true);
        BallSpriteRenderer.transform.localScale = new Vector3(_originalRenderSpriteScale + 0.1f, _originalRenderSpriteScale + 0.1f);
        SkillCharacterIconRenderer.transform.localScale = new Vector3(_originalRenderSpriteScale + 0.1f, _originalRenderSpriteScale + 0.1f);
        BallSpriteRenderer.sortingOrder = 100 + _positionInLine;
        BallSpriteRenderer.SetSprite("BallTilemap_Linked_" + _baseSpriteIndex);
    }

    private void OnTriggerEnter2D(Collider2D other) {
        // Only colliders tagged BallSpawner make the ball interactable and mark it as having left
        // the spawn area.
        if (other.CompareTag("BallSpawner")) {
            SetInteractable(true);
            _leftSpawnArea = true;
        }
    }

    private void OnCollisionEnter2D(Collision2D coll) {
        
        // The bounce sound plays only when the impact's relative speed is above 7.
        if (coll.relativeVelocity.magnitude > 7) {
            MasterAudio.PlaySound("ball_bounce");
        }
    }

}
