/*
 * Holds one scene-wide instance reachable through a static property and serves campaign,
 * character, class and attribute lists by building a fresh table object on each call and reading
 * its LocalData. GetAttribute filters that attribute list by TypeID.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class DatabaseManager : MonoBehaviour {

    static DatabaseManager _databaseManager = null;
    
    public static DatabaseManager Instance
    {
        get
        {
            return _databaseManager;
        }
    }

    void Awake() {
        
        // A second instance logs an error but still takes over the static reference.
        if (_databaseManager != null) {
            Debug.LogError(this.name + ": error: already initialized", this);
        }
        _databaseManager = this;
    }

    protected void OnDestroy() {
        // Clears the static reference only when this is the registered instance.
        if (_databaseManager == this) {
            _databaseManager = null;
        }
    }
    
    public List<Model_Campaign> GetAllCampaigns()
    {
        return new TableData_Campaigns().LocalData;   
    }

    public List<Model_Character> GetAllCharacters(){
        return new TableData_Characters().LocalData;  
    }

    public List<Model_Character_Class> GetAllCharacterTypes(){
        return new TableData_Characters_Classes().LocalData;  
    }

    public List<Model_Attribute> GetAllAttributes(){
        return new TableData_Attributes().LocalData;  
    }

    public Model_Attribute GetAttribute(int typeID)
    {
        // Returns the first attribute whose TypeID matches, or the default value (null for a
        // class) when none does.
        return new TableData_Attributes().LocalData.Where(q=>q.TypeID==typeID).FirstOrDefault();   
    }

}
