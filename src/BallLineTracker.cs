/*
 * Lets the player drag across game balls to chain them into a line, draws that line, and on
 * release either resets the balls or destroys them. The chain lives in
 * Reg.Instance.CurrentBallsInLine, and Update grows it while the pointer is held.
 * MouseBacktrackedOverLine shortens it when the pointer moves back over a ball already in it.
 * OnInputReleased ends the line and starts a DOTween sequence that kills the balls one by one, may
 * create a magic ball, broadcasts start and end messages, and asks for a new wave. All four
 * Vectrosity lines share one point list, which is rebuilt from ball screen positions every frame.
 * The Simulate methods add and release balls without pointer input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Vectrosity;

public class BallLineTracker : MonoBehaviour
{
    
    public Camera MainCamera;
    public Camera UICamera;
    public TextMeshPro BallCountTextMesh;
    public Texture2D LineTextureBackground;
    public Texture2D DotTextureBackground;
    public Texture2D DotTextureForeground;

    private VectorLine _ballLineBackground;
    private VectorLine _ballLineForeground;
    private VectorLine _ballPointsBackground;
    private VectorLine _ballPointsForeground;
    /// <summary>
    /// The one list handed to all four VectorLines, so filling or clearing it changes every line at
    /// its next Draw.
    /// </summary>
    private List<Vector2> _linePoints;
    private bool _mouseDown;
    private bool _lineDrawingEnabled;

    /// <summary>
    /// Instance ID of the ball last under the pointer; when a different ball is hit, the backtrack
    /// check runs.
    /// </summary>
    private int _currentHoveringGameInstanceID = 0;
    /// <summary>
    /// Ball type the current line is locked to; -1 means no type has been chosen yet, and release
    /// resets it to -1.
    /// </summary>
    private int _currentLineColourType = -1;
    
    private void Start()
	{
        _lineDrawingEnabled = true;
	    _linePoints = new List<Vector2>();

        // The drawDepth values 1 to 4 stack background line, background dots, foreground line and
        // foreground dots in that order.
        _ballLineBackground = new VectorLine("LineBackground", _linePoints, 20f, LineType.Continuous, Joins.Weld);
	    _ballLineBackground.texture = LineTextureBackground;
        _ballLineBackground.layer = LayerMask.NameToLayer("Default");
	    _ballLineBackground.drawDepth = 1;
        _ballLineBackground.textureScale = 1f;

        _ballPointsBackground = new VectorLine("PointsBackground", _linePoints, DotTextureBackground, 35f, LineType.Points);
        _ballPointsBackground.layer = LayerMask.NameToLayer("Default");
        _ballPointsBackground.drawDepth = 2;



        _ballLineForeground = new VectorLine("LineForeground", _linePoints, 4f, LineType.Continuous, Joins.Weld);
        _ballLineForeground.color = Color.white;
        _ballLineForeground.layer = LayerMask.NameToLayer("Default");
        _ballLineForeground.drawDepth = 3;


        _ballPointsForeground = new VectorLine("PointsForeground", _linePoints, DotTextureForeground, 25f, LineType.Points);
        _ballPointsForeground.color = Color.white;
        _ballPointsForeground.layer = LayerMask.NameToLayer("Default");
        _ballPointsForeground.drawDepth = 4;

	}
	
	private void Update()
    {

        // The line is redrawn before the running and cutscene checks, so it keeps following the
        // balls even while input is ignored.
        UpdateBallLineDrawing();

        if (!Reg.Instance.GameRunning || Reg.Instance.PlayingCutscene)
            return;

        // The texture scrolls two repeats per second; at Time.time 1.3 the offset is (-2.6) % 1 =
        // -0.6.
        _ballLineBackground.textureOffset = -Time.time * 2f % 1f;


        if (Input.GetMouseButtonDown(0) ||  (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) )
        {

            if (!Reg.Instance.BallLineTrackerEnabled)
                return;

            if (Reg.Instance.PlayingCutscene)
                return;

            _mouseDown = true;

            // A zero-direction cast at the pointer's world point finds whatever collider sits
            // under the pointer.
            var hitObject = UnityHelper.FindEntityRayCastNonAlloc(MainCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 100, "Default", "GameBall"); 
        
            if (hitObject != null && hitObject.CompareTag("GameBall"))
            {
                var gameBall = hitObject.GetComponent<GameBall>();
                if (gameBall.IsInteractable())
                {
                    gameBall.OnInputClick(1);

                    // The first ball sets both the hover ID and the line's colour type, so later
                    // drags can only chain that type.
                    _currentHoveringGameInstanceID = hitObject.GetInstanceID();

                    UpdateBallCountText();
                    _currentLineColourType = gameBall.GetBallType();
                }
            }
        }

        // Dragging is only handled after a first ball has started the line.
        if (_mouseDown && Reg.Instance.CurrentBallsInLine.Count > 0)
        {
            var hitObject = UnityHelper.FindEntityRayCastNonAlloc(MainCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 50, "Default", "GameBall");
            
            Debug.DrawRay(MainCamera.ScreenToWorldPoint(Input.mousePosition), Vector3.zero * 100, Color.red);

            if (hitObject != null && hitObject.CompareTag("GameBall"))
            {
                GameBall lastBallInLine = Reg.Instance.CurrentBallsInLine.Last();
                GameBall newHitBall = hitObject.GetComponent<GameBall>();
                
                if (newHitBall.GetInstanceID() != _currentHoveringGameInstanceID)
                    MouseBacktrackedOverLine(newHitBall);

                _currentHoveringGameInstanceID = newHitBall.GetInstanceID();

                var alreadyExistingObject = Reg.Instance.CurrentBallsInLine.Any(q => q.GetInstanceID() == newHitBall.GetInstanceID());
                
                if (!alreadyExistingObject)
                {
                    
                    // The last ball's collider is switched off so the linecast below does not
                    // report that ball itself; it is switched back on after the check.
                    lastBallInLine.GetComponent<CircleCollider2D>().enabled = false;

                    // The linecast returns the first ball between the last ball and the hovered
                    // one. The hovered ball is only added when that first hit is the hovered ball,
                    // so a line cannot jump over another ball.
                    var hit2DObject = Physics2D.Linecast(lastBallInLine.transform.position, newHitBall.transform.position, 1 << LayerMask.NameToLayer("Default"));

                    Debug.DrawLine(lastBallInLine.transform.position, newHitBall.transform.position, Color.green, 2);

                    if (hit2DObject.collider != null)
                    {

                        var raycastGameBall = hit2DObject.collider.gameObject.GetComponent<GameBall>();

                        if (_currentLineColourType == -1)
                            _currentLineColourType = raycastGameBall.GetBallType();

                        if (raycastGameBall.GetBallType() == _currentLineColourType || _currentLineColourType == -1)
                        {
                            if (raycastGameBall.GetInstanceID() == newHitBall.GetInstanceID() && newHitBall.IsInteractable())
                            { 
                            
								Reg.Instance.CurrentBallsInLine.Add(raycastGameBall);
								

								

								// The countdown message fires each time the line reaches two or
								// more balls, unless a countdown is already active.
								if (Reg.Instance.CurrentBallsInLine.Count >= 2)
								{
									if (!Reg.Instance.RoundCountdownActive)
									{
										Messenger.Broadcast(Constants.Messages.Battle_Countdown_Started.ToString(), new GenericMessage());
									}
								}

								// The new ball gets the 1-based line length, e.g. 3 when it is the
								// third ball, and the previous end ball gets its exit call.
								raycastGameBall.OnInputEnter(Reg.Instance.CurrentBallsInLine.Count);

								lastBallInLine.OnInputExit();

                                UpdateBallCountText();
                                
                            }

                        }
                    }
                    
                    lastBallInLine.GetComponent<CircleCollider2D>().enabled = true;

                }
            }
        }


        // A mouse-up or a cancelled first touch ends the line at the position of its last ball.
        if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Canceled) )
        {
            if (Reg.Instance.CurrentBallsInLine.Count > 0)
                OnInputReleased(new Vector2(Reg.Instance.CurrentBallsInLine.Last().transform.position.x, Reg.Instance.CurrentBallsInLine.Last().transform.position.y), false);

        }


    }

    /// <summary>
    /// Lines shorter than two balls only reset their balls. Longer lines are queued for
    /// destruction, and both paths then clear the line state. The wasSimulatedTouchEvent flag is
    /// passed through into both destroy messages.
    /// </summary>
    private void OnInputReleased(Vector2 releasePosition, bool wasSimulatedTouchEvent = false)
    {
        _mouseDown = false;
        _currentLineColourType = -1;
        
        var ballLineSize = GameManager.Instance.GetTotalNumberOfBallsInLine();

        if (ballLineSize < 2)
        {
            foreach (var ball in Reg.Instance.CurrentBallsInLine)
            {
                ball.SetBallStateDefault();
            }
        }
        else
        {


            var destroyBallsSequence = DOTween.Sequence();

            // The kill interval shrinks as lines get longer. 3 balls give 0.2 - 0.05 = 0.15 s per
            // ball, 9 balls give 0.05 s, and any longer line is clamped at 0.05 s.
            var ballDestructionDelay = 0.2f - Reg.Instance.CurrentBallsInLine.Count / 60f;
            ballDestructionDelay = Mathf.Clamp(ballDestructionDelay, .05f, .2f);

            foreach (var ball in Reg.Instance.CurrentBallsInLine)
            {
                var gameBall = ball;

                // Balls become non-interactable at once, so they cannot be chained again while the
                // sequence is still killing them.
                gameBall.SetInteractable(false);

                destroyBallsSequence.AppendInterval(ballDestructionDelay);
                destroyBallsSequence.AppendCallback(()=>
                {
                    gameBall.SetBallKilled();
                });
               
            }

            // The copy is needed because the shared list is cleared at the end of this method,
            // before the callbacks run. The callbacks read the colour from its first ball.
            var tempBackupGameBalls = new List<GameBall>(Reg.Instance.CurrentBallsInLine);

			// The magic ball is created after the last kill callback, at the release position, and
			// receives the line size.
			if (ballLineSize >= Constants.BalancingNumbers.MinNumberOfBallsToCreateMagic)
			{
				destroyBallsSequence.AppendCallback(() =>
				{
					GameManager.Instance.CreateMagicBall(releasePosition, ballLineSize);
				});
			}

            // These short intervals place the end message, and then the new-wave request, after
            // all earlier callbacks in the sequence.
            destroyBallsSequence.AppendInterval(0.001f);
            destroyBallsSequence.AppendCallback(() =>
            {
                Messenger.Broadcast(Constants.Messages.Balls_Line_Destroyed_Ended.ToString(), new BallLineDestroyedMessage{ NumberBallsDestroyed = ballLineSize, LastBallDestroyedPosition = releasePosition, WasSimulatedTouchEvent = wasSimulatedTouchEvent, BallColourDestroyed = tempBackupGameBalls[0].GetBallType()});
               
            });

            destroyBallsSequence.AppendInterval(0.0001f);
            destroyBallsSequence.AppendCallback(() =>
            {
                GameManager.Instance.CreateNewBallWave();

            });

            // Inserted at time zero, so the start message fires before the first kill interval has
            // passed.
            destroyBallsSequence.InsertCallback(0f, () =>
            {

                Messenger.Broadcast(Constants.Messages.Balls_Line_Destroyed_Started.ToString(), new BallLineDestroyedMessage { NumberBallsDestroyed = ballLineSize, LastBallDestroyedPosition = releasePosition, WasSimulatedTouchEvent = wasSimulatedTouchEvent, BallColourDestroyed = tempBackupGameBalls[0].GetBallType(), GameBallsInLine = tempBackupGameBalls});

            });
            destroyBallsSequence.Play();

        }



        // This runs in both branches. The balls are reset and the list emptied now, while the
        // sequence keeps its own captured references.
        foreach (var ball in Reg.Instance.CurrentBallsInLine)
        {
            ball.SetBallStateDefault();
        }

        Reg.Instance.CurrentBallsInLine.Clear();
        _linePoints.Clear();
        BallCountTextMesh.gameObject.SetActive(false);
    }

    /// <summary>
    /// The points are rebuilt every frame from the balls' current screen positions, so the line
    /// follows moving balls. When drawing is off, the points are cleared but nothing is redrawn.
    /// </summary>
    private void UpdateBallLineDrawing()
    { 
        _linePoints.Clear();
        

        
        if (_lineDrawingEnabled)
        {
            foreach (var ball in Reg.Instance.CurrentBallsInLine)
            {
                _linePoints.Add(MainCamera.WorldToScreenPoint(ball.transform.position));
            }
            _ballLineBackground.Draw();
            _ballPointsBackground.Draw();
            _ballLineForeground.Draw();
            _ballPointsForeground.Draw();
            
        }

    }

    private void UpdateBallCountText()
    {

        if (Reg.Instance.CurrentBallsInLine.Count == 0)
            return;

        if (!BallCountTextMesh.gameObject.activeInHierarchy)
        {
            BallCountTextMesh.gameObject.SetActive(true);

        }
        
        // The shown number comes from GameManager, not from the list count; the list count drives
        // the pitch below.
        BallCountTextMesh.text = Convert.ToString(GameManager.Instance.GetTotalNumberOfBallsInLine());
        var position = Reg.Instance.CurrentBallsInLine.Last().transform.position;
        // Pitch rises 5% per ball: 1 ball plays at 1.0 and 5 balls play at 1.2.
        MasterAudio.PlaySound("ball_input_enter", 0.6f, 1 + .05f * (Reg.Instance.CurrentBallsInLine.Count - 1));
        
        BallCountTextMesh.transform.position = new Vector3(position.x + 0.32f, position.y);
        // Killing the running tween restarts the float-up for each new ball instead of stacking
        // moves.
        BallCountTextMesh.transform.DOKill();
        // The text floats 0.32 up over 0.4 s from its new spot and hides when the tween finishes.
        BallCountTextMesh.transform.DOMoveY(.32f, .4f).SetRelative().OnComplete(() =>{ BallCountTextMesh.gameObject.SetActive(false); });
    }

    /// <summary>
    /// If the hovered ball is already in the line, every ball after it is removed. For line
    /// A,B,C,D, hovering B gives index 1, so C and D are reset and removed and B gets
    /// OnInputEnter(2).
    /// </summary>
    private void MouseBacktrackedOverLine(GameBall gameBall)
    {
        _currentHoveringGameInstanceID = gameBall.GetInstanceID();

        var alreadyExistingObject = Reg.Instance.CurrentBallsInLine.Any(q => q.GetInstanceID() == gameBall.GetInstanceID());

        if (alreadyExistingObject)
        {
            var gameBallIndex = Reg.Instance.CurrentBallsInLine.IndexOf(gameBall);

            var ballsForRemoval = new List<GameBall>();

            ballsForRemoval.AddRange(Reg.Instance.CurrentBallsInLine.Skip(gameBallIndex + 1));

            gameBall.OnInputEnter(Reg.Instance.CurrentBallsInLine.Count - ballsForRemoval.Count);

        
            foreach (var ball in ballsForRemoval)
            {
                ball.SetBallStateDefault();

                Reg.Instance.CurrentBallsInLine.Remove(ball);
            }

            UpdateBallCountText();
        }
    }

    /// <summary>
    /// Empties the point list and draws all four lines, so the drawn line disappears at once
    /// without touching the ball list.
    /// </summary>
    public void ForceClearDrawingLine()
    {
       _linePoints.Clear();
       _ballLineBackground.Draw();
        _ballPointsBackground.Draw();
        _ballLineForeground.Draw();
        _ballPointsForeground.Draw();
    }

    /// <summary>
    /// Adds a ball with no input checks and turns drawing off. Keeping _mouseDown false stops
    /// Update from extending the line by pointer.
    /// </summary>
    public void SimulateFingerDragging(GameBall ball)
    {
        _mouseDown = false;
        _lineDrawingEnabled = false;

        Reg.Instance.CurrentBallsInLine.Add(ball);
        ball.OnInputExit();


    }

    /// <summary>
    /// Drawing is turned back on, and the release is flagged as simulated so both destroy messages
    /// carry that flag.
    /// </summary>
    public void SimulateFingerReleased(Vector2 releasePosition)
    {
        _lineDrawingEnabled = true;
        OnInputReleased(releasePosition, true);
    }


}
