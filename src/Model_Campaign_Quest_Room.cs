/*
 * Serializable room record pairing an integer RoomID with an ordered list of enemy entries, each
 * held in a debugger-hidden field behind a plain property.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

[Serializable]
public class Model_Campaign_Quest_Room
{
    
    #region Fields Assignments
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _roomid;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Model_Campaign_Quest_Room_Enemy> _enemies;
    #endregion
    
    #region Public Component Variables
        public int RoomID
        {
			get
			{
				return _roomid;
			}
			set
			{
				_roomid = value;
			}
		}
        /// <summary>
        /// The getter returns the stored list itself, not a copy; it is null until assigned.
        /// </summary>
        public List<Model_Campaign_Quest_Room_Enemy> Enemies
        {
			get
			{
				return _enemies;
			}
			set
			{
				_enemies = value;
			}
		}
    #endregion
}
