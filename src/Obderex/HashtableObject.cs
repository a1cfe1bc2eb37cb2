/*
 * Wraps a Hashtable of loosely typed values and reads typed values from it by key. Each scalar
 * getter checks for the key and converts the stored value through its string form. It falls back
 * to a default when the key is absent. Nested tables and lists of tables become instances of a
 * HashtableObject subclass built by reflection, so such subclasses need a public constructor that
 * accepts the table. Mismatched nested types log a warning instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Obderex
{
	public class HashtableObject
	{
		public Hashtable properties;

		public HashtableObject(object _properties)
		{
			//constructor accepts either hashtable or dictionary<string,object>
			if(_properties is Hashtable){
				// A passed Hashtable is used directly, so changes made through either reference
				// are shared.
				properties = _properties as Hashtable;
			}
			else if(_properties is Dictionary<string, object>){
				// A dictionary is copied into a new Hashtable.
				properties = new Hashtable(_properties as Dictionary<string,object>);
			}
			else {
				// Any other input, including null, gives an empty table, so the getters never read
				// from a null table.
				properties = new Hashtable();
			}
		}

		//GetBool
		public bool GetBool(string key, bool @default = false)
		{
			//return true if key exists and value !="0" or !="False"
			//return false if key does exists and value == "0" or value == "False"
			//return default if key doesn't exists
			if(properties.ContainsKey(key) && properties[key] != null){
				return ParseBool(properties[key].ToString());
			}
			else{
				return @default;
			}
		}

		//GetDateTime
		public DateTime? GetDateTime(string key)
		{
			//returns locale DateTime if key exists
			if(properties.ContainsKey(key) && properties[key] != null){
				// The value is read as whole Unix seconds and then converted to local time. For
				// example, 86400 gives 2 January 1970 00:00 UTC. Non-integer text makes long.Parse
				// throw.
				long seconds = long.Parse(properties[key].ToString());
				DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
				return epoch.AddSeconds(seconds).ToLocalTime();
			}
			else{
				return null;
			}
		}

		//GetInt
		public int GetInt(string key, int @default = 0)
		{
			if(properties.ContainsKey(key)){
				// Text that isn't an integer, such as "1.5", makes int.Parse throw instead of
				// returning the default.
				return int.Parse(properties[key].ToString());
			}
			else{
				return @default;
			}
		}

		//GetEnum
		public T GetEnum<T>(string key) where T : new()
		{
			return GetEnum<T>(key, default(T));
		}

		public T GetEnum<T>(string key, T @default)
		{
			if(properties.ContainsKey(key)){
				// Parsing ignores case, so "red" matches a member named Red. A numeric string maps
				// to the enum value with that number.
				return (T)Enum.Parse(typeof(T), properties[key].ToString(), true);
			}
			else{
				return @default;
			}
		}

		//GetDouble
		public double GetDouble(string key, double @default = 0.0)
		{
			if(properties.ContainsKey(key)){
				// Parsing uses the invariant culture, so "1.5" reads the same on every device.
				return double.Parse(properties[key].ToString(), System.Globalization.CultureInfo.InvariantCulture);
			}
			else{
				return @default;
			}
		}

		//GetFloat
		public float GetFloat(string key, float @default = 0.0f)
		{
			if(properties.ContainsKey(key)){
				// Float style with the invariant culture accepts forms like "1.5" and "1e3" on any
				// device locale.
				return float.Parse(properties[key].ToString(),System.Globalization.NumberStyles.Float,System.Globalization.CultureInfo.InvariantCulture);
			}
			else{
				return @default;
			}
		}

		//GetString
		public string GetString(string key, string @default=null)
		{
			if(properties.ContainsKey(key) && properties[key] != null){
				return properties[key].ToString();
			}
			else{
				return @default;
			}
		}

		//GetList
		public List<T> GetList<T>(string key) where T : HashtableObject
		{
			if(properties.ContainsKey(key)){
				ArrayList _arr;
				if(properties[key] is ArrayList){
					_arr = properties[key] as ArrayList;
				}
				else if(properties[key] is IList){
					// Other list types are copied into an ArrayList so that one loop handles both.
					_arr = new ArrayList(properties[key] as IList);
				}
				else{
					UnexpectedTypeWarning("ArrayList", properties[key].GetType().ToString(), key);
					return null;
				}

				List<T> list = new List<T>();
				foreach(var entry in _arr){
					// Entries that aren't tables are skipped with a warning, so the result can be
					// shorter than the source list.
					if(entry is Hashtable || entry is Dictionary<string,System.Object>){
						T prop = Activator.CreateInstance(typeof(T), new object[]{entry}) as T;
						list.Add(prop);
					}
					else{
						UnexpectedTypeWarning("Hashtable", entry == null ? "null" : entry.GetType().ToString(), key);
					}
				}
				return list;
			}
			else{
				// A missing key gives null, not an empty list.
				return null;
			}
		}

		//GetHashtableObject
		public T GetHashtableObject<T>(string key) where T : HashtableObject
		{
			return GetHashtableObject<T>(key, null);
		}

		public T GetHashtableObject<T>(string key, T @default) where T : HashtableObject
		{
			if(properties.ContainsKey(key)){
				var obj = properties[key];
				if(obj == null){
					return @default;
				}
				if(obj is Hashtable || obj is Dictionary<string,System.Object>){
					return Activator.CreateInstance(typeof(T), new object[]{properties[key]}) as T;
				}
				else{
					UnexpectedTypeWarning("Hashtable", obj.GetType().ToString(), key);
				}
			}
			return @default;
		}



		//PRIVATE METHODS

		private void UnexpectedTypeWarning(string expected, string encountered, string key) 
		{
			Debug.LogWarning(string.Format("{0} expected but {1} encountered while looking for '{2}' in object of type {3}.", expected, encountered, key, this.GetType()));
		}

		private bool ParseBool(string str)
		{
            // Only "false" in any letter case and "0" read as false. Every other text reads as
            // true.
            return ((str.ToUpper() != "FALSE") && (str != "0"));
		}
	}
}
