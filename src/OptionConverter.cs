/*
 * Converts enum values to and from display text for a property grid. ConvertTo finds the member's
 * DescriptionAttribute and returns KR.Get of its text, or the member name when there is none.
 * ConvertFrom scans every field for a description whose KR.Get result equals the incoming string,
 * and otherwise parses the string as a member name.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

namespace AlbeTro
{
	/// <summary>
	/// OptionConverter 提供在枚举类型中实现本地化的可能
	/// </summary>
	public class OptionConverter : EnumConverter
	{
		private Type _enumType;

		public OptionConverter(Type type) : base(type)
		{
			_enumType = type;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			return destType == typeof(string);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
		{
			System.Reflection.FieldInfo fi = _enumType.GetField(Enum.GetName(_enumType, value));
			DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi,typeof(DescriptionAttribute));

			if (dna != null)
				return KR.Get(dna.Description);
			else
				return value.ToString();
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
		{
			return srcType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			foreach (System.Reflection.FieldInfo fi in _enumType.GetFields())
			{
				DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi,typeof(DescriptionAttribute));

				// The comparison is exact and case-sensitive, and the first field in GetFields
				// order that matches wins.
				if ((dna != null) && ((string)value == KR.Get(dna.Description)))
					return Enum.Parse(_enumType, fi.Name);
			}

			return Enum.Parse(_enumType, (string)value);
		}
	}
}
