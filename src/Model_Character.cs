/*
 * Serializable record describing one character: sprite index, name, rarity and tier numbers, class
 * and colour codes, two skill strings, level limits and evolution links. Every member except
 * CharacterID is a private field behind a get/set property that stores and returns the value
 * unchanged, with no range checks. Evolution links and materials refer to other records by Guid,
 * the same type as CharacterID. CharacterClass is a plain int, and nothing here ties it to a
 * Model_Character_Class TypeID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

[Serializable]
public class Model_Character
{
    
    #region Fields Assignments
        /// <summary>
        /// Hidden from the debugger so its views list only the properties; with no initializers,
        /// ints start at zero and the strings and the list start at null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _spriteindex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _rarity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _hiddentier;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _characterclass;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _charactercolour;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _gskill;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _pskill;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _maxlevel;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _evolutionlevel;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Guid _previousevolutionform;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Guid _nextevolutionform;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Guid> _evolutionmaterials;
    #endregion

    #region Public Variables
        /// <summary>
        /// A plain public field, not a property, so it shows directly in the debugger and any
        /// caller can overwrite it without going through a setter.
        /// </summary>
        public Guid CharacterID;
    #endregion
    
    #region Public Component Variables
        public int SpriteIndex
        {
			get
			{
				return _spriteindex;
			}
			set
			{
				_spriteindex = value;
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
        public int Rarity
        {
			get
			{
				return _rarity;
			}
			set
			{
				_rarity = value;
			}
		}
        public int HiddenTier
        {
			get
			{
				return _hiddentier;
			}
			set
			{
				_hiddentier = value;
			}
		}
        public int CharacterClass
        {
			get
			{
				return _characterclass;
			}
			set
			{
				_characterclass = value;
			}
		}
        public int CharacterColour
        {
			get
			{
				return _charactercolour;
			}
			set
			{
				_charactercolour = value;
			}
		}
        /// <summary>
        /// Skill values are free strings stored as given; nothing here checks them against other
        /// data.
        /// </summary>
        public string GSkill
        {
			get
			{
				return _gskill;
			}
			set
			{
				_gskill = value;
			}
		}
        public string PSkill
        {
			get
			{
				return _pskill;
			}
			set
			{
				_pskill = value;
			}
		}
        public int MaxLevel
        {
			get
			{
				return _maxlevel;
			}
			set
			{
				_maxlevel = value;
			}
		}
        public int EvolutionLevel
        {
			get
			{
				return _evolutionlevel;
			}
			set
			{
				_evolutionlevel = value;
			}
		}
        public Guid PreviousEvolutionForm
        {
			get
			{
				return _previousevolutionform;
			}
			set
			{
				_previousevolutionform = value;
			}
		}
        public Guid NextEvolutionForm
        {
			get
			{
				return _nextevolutionform;
			}
			set
			{
				_nextevolutionform = value;
			}
		}
        /// <summary>
        /// Returned by reference, so changes made through the getter alter this character; null
        /// until assigned, and it may hold the same Guid more than once.
        /// </summary>
        public List<Guid> EvolutionMaterials
        {
			get
			{
				return _evolutionmaterials;
			}
			set
			{
				_evolutionmaterials = value;
			}
		}
    #endregion
}
