/*
 * Serializable pair of an integer TypeID and a name, each kept in a debugger-hidden private field
 * behind a get/set property that stores values unchanged.
 */
using System;
using System.Diagnostics;

[Serializable]
public class Model_Character_Class
{
    
    #region Fields Assignments
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _typeid;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name;
    #endregion
    
    #region Public Component Variables
        public int TypeID
        {
			get
			{
				return _typeid;
			}
			set
			{
				_typeid = value;
			}
		}
        public string Name
        {
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}
    #endregion
}
