/*
 * Serializable definition of one quest: two identifiers, a display name, a type code, an ordered
 * list of rooms and numeric cost, reward and limit values. Each value lives in a private,
 * debugger-hidden field and passes through its property unchanged, so no range or consistency
 * checks apply. TableData_Campaigns fills these through object initializers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

[Serializable]
public class Model_Campaign_Quest
{
    
    #region Fields Assignments
        /// <summary>
        /// No field has an initializer, so every int starts at zero and Name and the room list stay
        /// null until assigned.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _questid;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Guid _questsavekey;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _type;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Model_Campaign_Quest_Room> _questfloors;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _bitreward;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _experiencereward;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _maxrewardtier;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _maxrewardrarity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _energycost;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _maxnumberofturnsforreward;
    #endregion
    
    #region Public Component Variables
        public int QuestID
        {
			get
			{
				return _questid;
			}
			set
			{
				_questid = value;
			}
		}
        /// <summary>
        /// Held as a Guid value, unlike the enemy references in room entries, which are plain
        /// strings.
        /// </summary>
        public Guid QuestSaveKey
        {
			get
			{
				return _questsavekey;
			}
			set
			{
				_questsavekey = value;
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
        /// <summary>
        /// Type is a bare int code; nothing here limits which values are allowed.
        /// </summary>
        public int Type
        {
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}
        /// <summary>
        /// Ordered list of rooms; the getter returns the stored reference rather than a copy, and
        /// the setter accepts any list, including null.
        /// </summary>
        public List<Model_Campaign_Quest_Room> QuestFloors
        {
			get
			{
				return _questfloors;
			}
			set
			{
				_questfloors = value;
			}
		}
        /// <summary>
        /// Reward, cost and limit values take any int, negatives included.
        /// </summary>
        public int BitReward
        {
			get
			{
				return _bitreward;
			}
			set
			{
				_bitreward = value;
			}
		}
        public int ExperienceReward
        {
			get
			{
				return _experiencereward;
			}
			set
			{
				_experiencereward = value;
			}
		}
        public int MaxRewardTier
        {
			get
			{
				return _maxrewardtier;
			}
			set
			{
				_maxrewardtier = value;
			}
		}
        public int MaxRewardRarity
        {
			get
			{
				return _maxrewardrarity;
			}
			set
			{
				_maxrewardrarity = value;
			}
		}
        public int EnergyCost
        {
			get
			{
				return _energycost;
			}
			set
			{
				_energycost = value;
			}
		}
        public int MaxNumberOfTurnsForReward
        {
			get
			{
				return _maxnumberofturnsforreward;
			}
			set
			{
				_maxnumberofturnsforreward = value;
			}
		}
    #endregion
}
