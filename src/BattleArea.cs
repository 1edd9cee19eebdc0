/*
 * Builds the enemy line-up when the floor intro message arrives. It finds the quest floor whose
 * RoomID matches the current dungeon floor, and hides every enemy slot. For each listed enemy it
 * resolves the character model by ID, then places and scales a slot using the point set for that
 * enemy count. It configures the slot's Entity_Enemy and records it in
 * Reg.Instance.CurrentRoomEnemies. AnimationEnemiesAppearing later shows exactly the recorded
 * enemies.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class BattleArea : MonoBehaviour
{
    public Transform[] EnemyPositionPoints_OneEnemy;
    public Transform[] EnemyPositionPoints_TwoEnemies;
    public Transform[] EnemyPositionPoints_ThreeEnemies;
    public Transform[] EnemyPositionPoints_FourEnemies;
    public Transform[] EnemyGameObjects;

    void Awake()
    {
        Messenger.AddListener<GenericMessage>(Constants.Messages.Battle_Floor_Intro_Started.ToString(),
            Battle_Room_Intro_Started);
    }

    /// <summary>
    /// Precondition: the current quest must have a floor whose RoomID equals CurrentDungeonFloor.
    /// Otherwise currentRoom is null and reading its Enemies throws.
    /// </summary>
    void Battle_Room_Intro_Started(GenericMessage message)
    {
        var currentRoom = Reg.Instance.CurrentQuest.QuestFloors.FirstOrDefault(q =>
            q.RoomID == Reg.Instance.CurrentDungeonFloor);

        var allCharacters = DatabaseManager.Instance.GetAllCharacters();
        // The shared list is emptied first so enemies from the previous room are not carried over,
        // since SetEnemyAtPosition only ever adds to it.
        Reg.Instance.CurrentRoomEnemies.Clear();

        // Every slot starts hidden, including the ones about to be filled. They stay hidden until
        // AnimationEnemiesAppearing activates them.
        foreach (var enemyObject in EnemyGameObjects) enemyObject.gameObject.SetActive(false);

        // The enemy count picks both the point set and the scale, from 1f for one enemy down to
        // .7f for four. For example, three enemies use EnemyPositionPoints_ThreeEnemies at scale
        // .8. A count above four places no enemies and leaves the list empty.
        for (var i = 0; i < currentRoom.Enemies.Count; i++)
        {
            //Get character from ID
            var characterModel = allCharacters.FirstOrDefault(q =>
                q.CharacterID == new Guid(currentRoom.Enemies[i].Enemy));

            if (currentRoom.Enemies.Count == 1)
                SetEnemyAtPosition(i, characterModel, EnemyPositionPoints_OneEnemy,
                    currentRoom.Enemies[i].Turns, currentRoom.Enemies[i].IsBoss, 1f);

            if (currentRoom.Enemies.Count == 2)
                SetEnemyAtPosition(i, characterModel, EnemyPositionPoints_TwoEnemies,
                    currentRoom.Enemies[i].Turns, currentRoom.Enemies[i].IsBoss, .9f);
            
            if (currentRoom.Enemies.Count == 3)
                SetEnemyAtPosition(i, characterModel, EnemyPositionPoints_ThreeEnemies,
                    currentRoom.Enemies[i].Turns, currentRoom.Enemies[i].IsBoss, .8f);
            
            if (currentRoom.Enemies.Count == 4)
                SetEnemyAtPosition(i, characterModel, EnemyPositionPoints_FourEnemies,
                    currentRoom.Enemies[i].Turns, currentRoom.Enemies[i].IsBoss, .7f);
        }
    }

    private void SetEnemyAtPosition(int enemyIndex, Model_Character characterModel, Transform[] listToAssign,
        int turnNumber, bool isBoss, float scale)
    {
        // The enemy object slot and the position point both use enemyIndex, so each array needs at
        // least as many entries as the room's enemy count.
        EnemyGameObjects[enemyIndex].transform.position = listToAssign[enemyIndex].position;
        // The two-argument Vector3 constructor sets z to 0, so only x and y are scaled.
        EnemyGameObjects[enemyIndex].transform.localScale = new Vector3(scale, scale);
        EnemyGameObjects[enemyIndex].GetComponent<Entity_Enemy>().SetEnemyCharacter(characterModel, enemyIndex, turnNumber, isBoss);
        Reg.Instance.CurrentRoomEnemies.Add(EnemyGameObjects[enemyIndex].GetComponent<Entity_Enemy>());
    }

    public void AnimationEnemiesAppearing()
    {
        foreach (var enemy in Reg.Instance.CurrentRoomEnemies) enemy.gameObject.SetActive(true);
    }
}
