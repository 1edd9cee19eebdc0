/*
 * Seeds a lookup from class numbers to names: five classes numbered 0 to 4, then three material
 * classes, 5 Evolution, 6 Experience and 7 Socket, matching the class numbers the character table
 * gives its materials. The constructor always reseeds, because the list it has just created is
 * empty.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class TableData_Characters_Classes
{
    #region Vars

    public List<Model_Character_Class> LocalData;
    int _characterSpriteIndexIncrementer = 0;

    #endregion

    #region Setup

    public TableData_Characters_Classes()
    {
        LocalData = new List<Model_Character_Class>();
        _characterSpriteIndexIncrementer = 0;

        if (LocalData.Count == 0)
        {
            this.CreateFakeDatabaseData();
        }
    }

    #endregion

    #region Local Save Data

    public void CreateFakeDatabaseData()
    {
        //Player
        //Classes

        LocalData.Add(new Model_Character_Class()
        {
            TypeID = 0,
            Name = "PhysicalFitness",
        });

        LocalData.Add(new Model_Character_Class()
        {
            TypeID = 1,
            Name = "Attack",
        });

        // Balance (TypeID 3) is added before Recovery (TypeID 2), so from the third entry on a
        // class's position in LocalData is not its TypeID.
        LocalData.Add(new Model_Character_Class()
        {
            TypeID = 3,
            Name = "Balance",
        });

        LocalData.Add(new Model_Character_Class()
        {
            TypeID = 2,
            Name = "Recovery",
        });

        LocalData.Add(new Model_Character_Class()
        {
            TypeID = 4,
            Name = "Technical",
        });

        //Materials
        LocalData.Add(new Model_Character_Class()
        {
            TypeID = 5,
            Name = "Evolution Material",
        });

        //Materials
        LocalData.Add(new Model_Character_Class()
        {
            TypeID = 6,
            Name = "Experience Material",
        });

        //Materials
        LocalData.Add(new Model_Character_Class()
        {
            TypeID = 7,
            Name = "Socket Material",
        });
    }

    #endregion
}
