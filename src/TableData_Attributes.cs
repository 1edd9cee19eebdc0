/*
 * Holds a public list of attribute records that the constructor seeds with three entries, Health,
 * Attack Power and Defence, with TypeIDs 0, 1 and 2.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TableData_Attributes
{
    #region Fields Assignments
		public List<Model_Attribute> LocalData;
    #endregion

    public TableData_Attributes() {
        LocalData = new List<Model_Attribute>();
        
        // The list was created on the line above and is empty, so seeding always runs.
        if (LocalData.Count == 0) {
	        CreateFakeDatabaseData();
        }
    }
    
    public void CreateFakeDatabaseData() {
		//Attributes
		CreateAttribute("Health", 0);
		CreateAttribute("Attack Power", 1);
		CreateAttribute("Defence", 2);
    }

    private void CreateAttribute(string name, int typeID) {
	    LocalData.Add(new Model_Attribute {
		    Name = name,
		    TypeID = typeID
	    });
    }
}
