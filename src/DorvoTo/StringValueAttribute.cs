/*
 * Declares two attributes that attach text to code elements, read back through reflection.
 * StringValueAttribute carries one string with an optional StringValueType tag. CsvTitleAttribute
 * carries one or more CSV column titles, as on AudioData's fields. Both are sealed, are not
 * inherited by derived types, and take their values only in the constructor.
 */
using UnityEngine;
using System;

namespace DorvoTo
{
	[AttributeUsage( 
    	      AttributeTargets.Class | 
    	      AttributeTargets.Struct | 
    	      AttributeTargets.Enum | 
    	      AttributeTargets.Constructor | 
    	      AttributeTargets.Method | 
    	      AttributeTargets.Property | 
    	      AttributeTargets.Field | 
    	      AttributeTargets.Event | 
    	      AttributeTargets.Interface | 
    	      AttributeTargets.Delegate , 
    	      Inherited = false)]
	public sealed class StringValueAttribute : System.Attribute 
	{
		public string StringValue{ get; private set; }
		public StringValueType type{ get; private set; }

		/// <summary>
		/// type defaults to StringValueType.None when only the string is given.
		/// </summary>
		public StringValueAttribute(string value, StringValueType type = StringValueType.None) 
		{
			this.StringValue = value;
			this.type = type;
		}
	}

	[AttributeUsage( 
    	      AttributeTargets.Class | 
    	      AttributeTargets.Struct | 
    	      AttributeTargets.Enum | 
    	      AttributeTargets.Constructor | 
    	      AttributeTargets.Method | 
    	      AttributeTargets.Property | 
    	      AttributeTargets.Field | 
    	      AttributeTargets.Event | 
    	      AttributeTargets.Interface | 
    	      AttributeTargets.Delegate , 
    	      Inherited = false)]
	public sealed class CsvTitleAttribute : System.Attribute
	{
		public string[] CsvTitle{ get; private set; }

		/// <summary>
		/// params lets one field list several titles; with no arguments CsvTitle is an empty array,
		/// not null.
		/// </summary>
		public CsvTitleAttribute(params string[] value)
		{
			this.CsvTitle = value;
		}
	}
}
