/*
 * Builds an in-memory table of campaign definitions from nested object initializers: one campaign
 * holding three quests, each quest holding three numbered rooms, and each room holding an ordered
 * list of enemy entries. The constructor creates the empty LocalData list and then fills it, so a
 * new instance already carries the sample campaign. Callers read or replace LocalData directly,
 * since it is a public field. Calling CreateFakeDatabaseData again appends a second identical
 * campaign rather than replacing the first.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TableData_Campaigns
{
    #region Fields Assignments
		/// <summary>
		/// Callers use this public list directly; its order is the order in which entries are added
		/// below.
		/// </summary>
		public List<Model_Campaign> LocalData;
    #endregion

    public TableData_Campaigns() {
        LocalData = new List<Model_Campaign>();
        
        // The list was created on the line above, so it is empty here and the sample data is
        // always added.
        if (LocalData.Count == 0) {
	        CreateFakeDatabaseData();
        }
    }
    
    /// <summary>
    /// Adds exactly one campaign with CampaignID 1; there is no check for an existing entry, so
    /// each extra call adds a duplicate ID.
    /// </summary>
    public void CreateFakeDatabaseData() {
		//The Entrance
	    LocalData.Add(new Model_Campaign {
		    Name = "The Entrance",
		    CampaignID = 1,
		    CampaignQuests = new List<Model_Campaign_Quest> {
			//The First Steps
			new Model_Campaign_Quest {
				// Quest IDs run from 1 to 3 in list order, and costs and rewards climb with them:
				// energy 3, 4, 5, bits 1200, 1250, 1720 and experience 120, 170, 210.
				QuestID = 1,
				QuestSaveKey = new Guid("87cc0517-8227-4e3c-8b98-77d6fb105d0d"),
				Name = "The First Steps",
				EnergyCost = 3,
				BitReward = 1200,
				ExperienceReward = 120,
				MaxRewardTier = 1,
				MaxRewardRarity = 1,
				MaxNumberOfTurnsForReward = 5,
				QuestFloors = new List<Model_Campaign_Quest_Room> {
					//Room 1
					new Model_Campaign_Quest_Room {
						// RoomID restarts at 1 in every quest, so a room is identified only
						// together with its quest.
						RoomID = 1,
						Enemies = new List<Model_Campaign_Quest_Room_Enemy> {
							new Model_Campaign_Quest_Room_Enemy {
								// Enemy values are GUID-formatted strings kept as text and not
								// parsed; an entry that omits IsBoss leaves it false.
								Enemy = "6dfa0859-5b0d-4588-b8f9-f2e47e453008",
								Turns = 2,
							},
						}
					},
					//Room 2
					new Model_Campaign_Quest_Room {
						RoomID = 2,
						Enemies = new List<Model_Campaign_Quest_Room_Enemy> {
							new Model_Campaign_Quest_Room_Enemy {
								// This room holds three entries. With rooms of 1, 3 and 2 enemies,
								// the first quest totals six entries, one of them flagged as boss.
								Enemy = "7254590a-1bac-4180-b8b7-1edd6cc130a8",
								Turns = 3,
							},
							new Model_Campaign_Quest_Room_Enemy {
								Enemy = "87cc0517-8227-4e3c-8b98-77d6fb105d0d",
								Turns = 1,
							},
							new Model_Campaign_Quest_Room_Enemy {
								Enemy = "376df9c8-10c1-415c-942b-b2dfb489c788",
								Turns = 2,
							},
						}
					},
					//Room 3
					new Model_Campaign_Quest_Room {
						RoomID = 3,
						Enemies = new List<Model_Campaign_Quest_Room_Enemy> {
							new Model_Campaign_Quest_Room_Enemy {
								//(Boss)
								Enemy = "558e1285-236c-427e-890d-cc0ed6732af3",
								Turns = 1,
								IsBoss = true,
							},
							new Model_Campaign_Quest_Room_Enemy {
								Enemy = "276589cd-63a9-44fe-b5d8-858026486a40",
								Turns = 2,
							}
						}
					}
				}
			},
			//Logging In
			new Model_Campaign_Quest {
				QuestID = 2,
				QuestSaveKey = new Guid("558e1285-236c-427e-890d-cc0ed6732af3"),
				Name = "Logging In",
				EnergyCost = 4,
				BitReward = 1250,
				ExperienceReward = 170,
				MaxRewardTier = 1,
				MaxRewardRarity = 1,
				MaxNumberOfTurnsForReward = 5,
				QuestFloors = new List<Model_Campaign_Quest_Room> {
					//Room 1
					new Model_Campaign_Quest_Room {
						// Same room sizes as the first quest, 1, 3 and 2 entries, but here both
						// entries in room 3 are flagged as boss.
						RoomID = 1,
						Enemies = new List<Model_Campaign_Quest_Room_Enemy> {
							new Model_Campaign_Quest_Room_Enemy {
								Enemy = "7254590a-1bac-4180-b8b7-1edd6cc130a8",
								Turns = 2,
							},
						}
					},
					//Room 2
					new Model_Campaign_Quest_Room {
						RoomID = 2,
						Enemies = new List<Model_Campaign_Quest_Room_Enemy> {
							new Model_Campaign_Quest_Room_Enemy {
								Enemy = "6dfa0859-5b0d-4588-b8f9-f2e47e453008",
								Turns = 3,
							},
							new Model_Campaign_Quest_Room_Enemy {
								Enemy = "87cc0517-8227-4e3c-8b98-77d6fb105d0d",
								Turns = 1,
							},
							new Model_Campaign_Quest_Room_Enemy {
								Enemy = "376df9c8-10c1-415c-942b-b2dfb489c788",
								Turns = 2,
							},
						}
					},
					//Room 3
					new Model_Campaign_Quest_Room {
						RoomID = 3,
						Enemies = new List<Model_Campaign_Quest_Room_Enemy> {
							new Model_Campaign_Quest_Room_Enemy {
								//(Boss)
								Enemy = "70daa357-447e-4635-aa9c-3d6af99bda60",
								Turns = 2,
								IsBoss = true,
							},
							new Model_Campaign_Quest_Room_Enemy {
								//(Boss)
								Enemy = "8a5f84d3-f780-44b9-9d73-6668ff08fb42",
								Turns = 1,
								IsBoss = true,
							}
						}
					}
				}
			},
			//Authenticating
			new Model_Campaign_Quest {
				QuestID = 3,
				QuestSaveKey = new Guid("6dfa0859-5b0d-4588-b8f9-f2e47e453008"),
				Name = "Authenticating",
				EnergyCost = 5,
				BitReward = 1720,
				ExperienceReward = 210,
				MaxRewardTier = 1,
				MaxRewardRarity = 1,
				MaxNumberOfTurnsForReward = 5,
				QuestFloors = new List<Model_Campaign_Quest_Room> {
					//Room 1
					new Model_Campaign_Quest_Room {
						// Every room in this quest has three entries, nine in total. The same
						// enemy string may repeat inside one room, and the list keeps each one as
						// a separate entry with its own Turns.
						RoomID = 1,
						Enemies = new List<Model_Campaign_Quest_Room_Enemy> {
							new Model_Campaign_Quest_Room_Enemy {
								Enemy = "7254590a-1bac-4180-b8b7-1edd6cc130a8",
								Turns = 3,
							},
							new Model_Campaign_Quest_Room_Enemy {
								Enemy = "376df9c8-10c1-415c-942b-b2dfb489c788",
								Turns = 2,
							},
							new Model_Campaign_Quest_Room_Enemy {
								Enemy = "7254590a-1bac-4180-b8b7-1edd6cc130a8",
								Turns = 2,
							},
						}
					},
					//Room 2
					new Model_Campaign_Quest_Room {
						RoomID = 2,
						Enemies = new List<Model_Campaign_Quest_Room_Enemy> {
							new Model_Campaign_Quest_Room_Enemy {
								Enemy = "7254590a-1bac-4180-b8b7-1edd6cc130a8",
								Turns = 3,
							},
							new Model_Campaign_Quest_Room_Enemy {
								Enemy = "87cc0517-8227-4e3c-8b98-77d6fb105d0d",
								Turns = 2,
							},
							new Model_Campaign_Quest_Room_Enemy {
								Enemy = "376df9c8-10c1-415c-942b-b2dfb489c788",
								Turns = 1,
							},
						}
					},
					//Room 3
					new Model_Campaign_Quest_Room {
						RoomID = 3,
						Enemies = new List<Model_Campaign_Quest_Room_Enemy> {
							new Model_Campaign_Quest_Room_Enemy {
								//(Boss)
								Enemy = "7254590a-1bac-4180-b8b7-1edd6cc130a8",
								Turns = 3,
								IsBoss = true,
							},
							new Model_Campaign_Quest_Room_Enemy {
								//(Boss)
								Enemy = "7254590a-1bac-4180-b8b7-1edd6cc130a8",
								Turns = 3,
								IsBoss = true,
							},
							new Model_Campaign_Quest_Room_Enemy {
								//(Boss)
								Enemy = "7254590a-1bac-4180-b8b7-1edd6cc130a8",
								Turns = 3,
								IsBoss = true,
							},
						}
					}
				}
			}
		    }
	    });
    }
}
