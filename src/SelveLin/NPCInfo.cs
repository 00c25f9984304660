/*
 * Holds one row of the NPC (enemy) DB; the constructor copies each column into its field and gives
 * OptionList a new empty dictionary.
 */
using System.Collections.Generic;

namespace SelveLin
{
	/// <summary>
	/// A row of the NPC (enemy) DB.
	/// </summary>
	public struct NPCInfo
	{
		public int ID;
		public string Name;
		public int HP;
		public int Damage;
		public int TrapDamage;
		public int SkillDamage;
		public float SkillCoolTime;
		public string IconImage;
		public string SkillGuideImage;

		/// <summary>
		/// Null when the struct is made with default instead of the constructor; every copy of the
		/// struct shares this one dictionary.
		/// </summary>
		public Dictionary<int, OptionValueInfo> OptionList;

		public NPCInfo(int _id, string _name, int _hp, int _damage, int _trapDamage, int _skillDamage, float _skillCoolTime, string _iconImage, string _skillGuideImage)
		{
			ID = _id;
			Name = _name;
			HP = _hp;
			Damage = _damage;
			TrapDamage = _trapDamage;
			SkillDamage = _skillDamage;
			SkillCoolTime = _skillCoolTime;
			IconImage = _iconImage;
			SkillGuideImage = _skillGuideImage;

			OptionList = new Dictionary<int, OptionValueInfo>();
		}
	}
}
