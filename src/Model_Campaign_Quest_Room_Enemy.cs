/*
 * Serializable entry for one enemy in a room: an enemy reference string, an integer Turns value
 * and a boss flag, each stored unchanged through its property.
 */
using System;
using System.Diagnostics;

[Serializable]
public class Model_Campaign_Quest_Room_Enemy
{
    
    #region Fields Assignments
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _enemy;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _turns;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isboss;
    #endregion
    
    #region Public Component Variables
        public string Enemy
        {
			get
			{
				return _enemy;
			}
			set
			{
				_enemy = value;
			}
		}
        public int Turns
        {
			get
			{
				return _turns;
			}
			set
			{
				_turns = value;
			}
		}
        /// <summary>
        /// A bool defaults to false, so entries that never set this are not bosses.
        /// </summary>
        public bool IsBoss
        {
			get
			{
				return _isboss;
			}
			set
			{
				_isboss = value;
			}
		}
    #endregion
}
