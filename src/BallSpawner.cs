/*
 * Spawns game balls from the object pool. On game start it fills the screen in 0.3 s steps until
 * the ball count reaches the on-screen minimum, and afterwards tops the count up when
 * CreateNewBallWave is called. Each group's types are random, with a heart chance that grows as
 * player health falls and a chance to repeat the previous type. Reg.Instance.NumberOfBalls is
 * raised for each ball spawned in a group, but not for magic balls.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class BallSpawner : MonoBehaviour {

    /// <summary>
    /// Once set, later game-start messages skip the fill and only mark it finished again.
    /// </summary>
    private bool _firstScreenFillFinished = false;

    private void Awake()
    {
        // The listener is added in Awake so it exists before the game-start broadcast.
        Messenger.AddListener<GenericMessage>(Constants.Messages.Global_GameStarted.ToString(), StartBallSpawner);

    }

    private void StartBallSpawner(GenericMessage message)
    {
        StartCoroutine(WaitAndFillStartScreen());
    }

    /// <summary>
    /// Each pass spawns one group and then starts a new copy of itself. While the spawner is
    /// disabled nothing spawns, so the check repeats every 0.3 s until the minimum is reached.
    /// </summary>
    IEnumerator WaitAndFillStartScreen()
    {
        yield return new WaitForSeconds(.3f);

        if (Reg.Instance.NumberOfBalls < Reg.Instance.MinNumberOfBallsOnScreen  && !_firstScreenFillFinished)
        {
            CreateNewBallLine();
            StartCoroutine(WaitAndFillStartScreen());
        }
        else
        {
            _firstScreenFillFinished = true;
        }
    }

    public void CreateNewBallWave()
    {
        CreateNewBallLine();
    }

    void CreateNewBallLine()
    {
        if (!Reg.Instance.BallSpawnerEnabled)
            return;

        // With a minimum of 30, a cap of 5 and 22 balls present, 5 spawn; with 28 present, 2
        // spawn; with 35 present, the negative 5 clamps to 0.
        var howManyBallsToSpawn = Mathf.Clamp(Reg.Instance.MinNumberOfBallsOnScreen - Reg.Instance.NumberOfBalls, 0, Constants.BalancingNumbers.MaxNumberOfBallToSpawnAtOnce);

        if (howManyBallsToSpawn == 0)
            return;

        var ballNumbersToSpawn = CreateRandomBallGroup(howManyBallsToSpawn);

        for (var i = 0; i < ballNumbersToSpawn.Count; i++)
        {
            // Later balls in a group spread wider around the spawner, e.g. the fourth lands within
            // ±1.2 in x and up to 1.2 above.
            float newX = Random.Range(-(i * .4f), (i * .4f));

            float newY = Random.Range(0, (i * .4f));

            // The ball type is also used as its sprite index. The Vector3 is narrowed to Vector2,
            // so the ball ends up at z 0.
            CreateBallGameObject(new Vector3(transform.position.x + newX, transform.position.y + newY, transform.position.z), ballNumbersToSpawn[i], ballNumbersToSpawn[i]);

            Reg.Instance.NumberOfBalls++;
        }

        Messenger.Broadcast(Constants.Messages.Balls_Line_Created.ToString(), new GenericMessage());
    }

    public GameObject CreateBallGameObject(Vector2 position, int ballType, int ballSpriteIndex)
    {
        var ball = ObjectPooler.Instance.GetPooledObject("GameBall");
        ball.transform.position = position;
        ball.gameObject.SetActive(true);

        ball.GetComponent<GameBall>().SetBallType(ballType, ballSpriteIndex);

        return ball;
    }

    private List<int> CreateRandomBallGroup(int numberOfBallsToCreate)
    {
        var ballTypes = new List<int>();

        for (int i = 0; i < numberOfBallsToCreate; i++)
        {
            // Normal types are 0 to 3; type 4 is the heart ball.
            var newBallType = UnityHelper.RandomRollInclusive(0, 3);

            // Heart balls are only rolled when max health is positive.
            if (Reg.Instance.MaxPlayerHealth > 0)
            {
                var healthPercentage = UnityHelper.GetPercentageOfTwoNumbers(Reg.Instance.CurrentPlayerHealth, Reg.Instance.MaxPlayerHealth);
                // Heart chance starts at 5% and rises as health falls: 25% at 10% health or below,
                // 20% to 30%, 15% to 40%, 10% to 50%.
                var heartChance = 5f;

                if (healthPercentage <= 10f)
                    heartChance += 20f;
                else if (healthPercentage > 10f && 
                    healthPercentage <= 30f)
                    heartChance += 15f;
                else if (healthPercentage > 30f &&
                    healthPercentage <= 40f)
                    heartChance += 10f;
                    

                // This is a separate if, but it only applies above 40%, so it never stacks with
                // the bonuses above.
                if (healthPercentage > 40f &&
                  healthPercentage <= 50f)
                    heartChance += 5f;

                if (UnityHelper.RollRandomChance(Mathf.RoundToInt(heartChance)))
                    newBallType = Constants.ElementColours.Heart;
            }

            if (ballTypes.Count > 0)
            {
                var lastBallType = ballTypes.Last();

                // One in four balls copies the previous type to make runs, but never after a heart
                // ball.
                if (UnityHelper.RollRandomChance(Constants.BalancingNumbers.ChanceOfGeneratingSameBallType) && lastBallType != Constants.ElementColours.Heart)
                    newBallType = lastBallType;
            }

            // The debug override comes last, so it replaces heart and repeated types too.
            if (Reg.Instance.ForceOneBallType && Debug.isDebugBuild)
                newBallType = 2;

            ballTypes.Add(newBallType);
        }

        return ballTypes;
    }

    /// <summary>
    /// Reuses a pooled ball as a skill ball sized by the number cleared. It is not counted in
    /// NumberOfBalls.
    /// </summary>
    public void CreateMagicBall( Vector2 position, int numberCleared)
    {
        GameObject magicBall = ObjectPooler.Instance.GetPooledObject("GameBall");
        magicBall.gameObject.SetActive(true);
        magicBall.GetComponent<GameBall>().SetBallSkill(numberCleared);
        magicBall.GetComponent<GameBall>().SetInteractable(true);


        magicBall.transform.position = position;
    }

  
}
