using System.Collections;
using System.Collections.Generic;

public static class MinJSONExtensions
{
	public static string toJson( this Hashtable obj )
	{
		return MinJSON.jsonEncode( obj as Hashtable );
	}
	
	
	public static string toJson( this Dictionary<string,string> obj )
	{
		return MinJSON.jsonEncode( obj );
	}
	
	
	public static ArrayList arrayListFromJson( this string json )
	{
		return MinJSON.jsonDecode( json ) as ArrayList;
	}
	
	
	public static Hashtable hashtableFromJson( this string json )
	{
		return MinJSON.jsonDecode( json ) as Hashtable;
	}

}
