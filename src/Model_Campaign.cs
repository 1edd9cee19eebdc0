/*
 * Serializable data holder for one campaign: an integer ID, a display name and an ordered list of
 * quest records. Each value sits in a private field behind a get/set property that stores and
 * returns it unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

[Serializable]
public class Model_Campaign
{
    
    #region Fields Assignments
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _campaignid;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Model_Campaign_Quest> _campaignquests;
    #endregion
    
    #region Public Component Variables
        public int CampaignID
        {
			get
			{
				return _campaignid;
			}
			set
			{
				_campaignid = value;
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
        /// The getter hands out the stored list itself, not a copy, so edits through it change this
        /// campaign; it is null until assigned.
        /// </summary>
        public List<Model_Campaign_Quest> CampaignQuests
        {
			get
			{
				return _campaignquests;
			}
			set
			{
				_campaignquests = value;
			}
		}
    #endregion
}
