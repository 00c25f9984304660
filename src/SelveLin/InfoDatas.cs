/*
 * Defines three plain value types for daily quest state, localized string entries and timed
 * options, each with a ToString that renders its fields for display or logging. No type here calls
 * another, and they share no state beyond the per-user dictionary inside AccountDailyQuestInfo.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

namespace SelveLin
{
	#region - (AccountDailyQuestInfo) The daily quest information of account.
	public struct AccountDailyQuestInfo
	{
		public bool HasInitialize;
		public bool HasCompleteCompensate;
		public System.DateTime NowTime;

		/// <summary>
		/// Only the constructor creates this dictionary, so a default instance leaves it null and
		/// ToString throws. Copies of the struct share one dictionary reference.
		/// </summary>
		public System.Collections.Generic.Dictionary<int, UserDailyQuestInfo> UserDailyQuestInfoList;

		//===============================================================================
		//
		// Constructor
		//
		//===============================================================================

		public AccountDailyQuestInfo( bool _hasInitialize = false, bool _hasCompleteCompensate = false )
		{
			HasInitialize = _hasInitialize;
			HasCompleteCompensate = _hasCompleteCompensate;
			// The local clock is read once at construction and never refreshed here.
			NowTime = System.DateTime.Now;
			UserDailyQuestInfoList = new System.Collections.Generic.Dictionary<int, UserDailyQuestInfo>();
		}

		public override string ToString()
		{
			System.Text.StringBuilder str = new System.Text.StringBuilder();
			str.Append( "[<AccountDailyQuestInfo> HasInitialize(" ); str.Append( HasInitialize.ToString() );
			str.Append( ") NowTime(" );str.Append( NowTime.ToShortDateString() );str.Append( " / " );str.Append( NowTime.ToShortTimeString() );str.Append( ") " );

			// Keys are copied into a list so entries can be reached by position in the loop below.
			System.Collections.Generic.Dictionary<int, UserDailyQuestInfo>.KeyCollection keys = UserDailyQuestInfoList.Keys;
			System.Collections.Generic.List<int> keyList = new System.Collections.Generic.List<int>();
			foreach( int key in keys ) keyList.Add( key );

			for( int i = 0; i < keyList.Count; i++ ) {
				// The printed number is the loop position, not the dictionary key, so keys {5, 9}
				// print as "0 / … || 1 / …".
				str.Append( i.ToString() );str.Append( " / " );str.Append( UserDailyQuestInfoList[ keyList[ i ] ].ToString() );
				// The separator goes between entries only, never after the last one.
				if( i < UserDailyQuestInfoList.Count - 1 ) str.Append( " || " );
			}
			str.Append( ")]" );
			return str.ToString();
		}
	}
	#endregion
	#region - (StringInfo) The String data information.
	public struct StringDataInfo
	{
		public int Index;
		public StringType Type;
		public string StringData;
		//===============================================================================
		//
		// Constructor
		//
		//===============================================================================
		public StringDataInfo( int _index, StringType _type = StringType.Common, string _data = "" )
		{
			Index = _index;
			Type = _type;
			StringData = _data;
		}
		public override string ToString()
		{
			string info = string.Empty;
			// Index is zero-padded to at least four digits, so 7 prints as "0007" and 12345 stays
			// "12345".
			info = "[<StringDataInfo (No." + string.Format( "{0:0000}", Index ) + ")> ";
			info = info + "Type(" + Type.ToString() + ") ";
			info = info + "Data(" + StringData + ")";
			info += "]";
			return info;
		}
	}
	#endregion
	#region - (ActivatedOptionInfo) The Activated Option information.
	public struct ActivatedOptionInfo
	{
		public int ID;
		public float Value;
		public float OriginDurationTime;
		public float DurationTime;
		public float OriginCoolTime;
		public float CoolTime;
		//===============================================================================
		//
		// Constructor
		//
		//===============================================================================
		public ActivatedOptionInfo( int _id, float _value = 0.0f, float _durTime = 0, float _coolTime = 0 )
		{
			ID = _id;
			Value = _value;
			// The chained assignment starts the current and origin values equal. ToString prints
			// them as "current / origin".
			OriginDurationTime = DurationTime = _durTime;
			OriginCoolTime = CoolTime = _coolTime;
		}
		public override string ToString()
		{
			string info = "[Opt. (" + ID + ") Value(" + Value + ") ";
			info += "durationTime(" + DurationTime + " / " + OriginDurationTime + ") coolTime(" + CoolTime + " / " + OriginCoolTime + ")]";
			return info;
		}
	}
	#endregion
}
