/*
 * A named symbol whose value setter rejects a value that conflicts with a name that looks like a
 * number. Names may look like numbers and may use extra punctuation characters.
 */
using QuataTro.Config.Symbols;
using QuataTro.Automation;
using QuataTro.Util;

namespace QuataTro.Config.Symbols
{
	public class Enumeration : Symbol,  IEnumeration
	{
		public const string XmlElementName = "Enumeration";

		public Enumeration(string name)
		{
			iName = name;
		}

		public Enumeration()
		{
		}

		public Enumeration(IEnumeration src)
			: base(src)
		{
		}

		public override object Clone()
		{
			return new Enumeration(this);
		}

		protected override string ValidNameCharacters
		{
			get
			{
				return "._-/><=+-&%°";
			}
		}

		protected override bool NameCanLookLikeNumber
		{
			get
			{
				return true;
			}
		}


		public override string iValue 
		{
			get 
			{
				return base.iValue;
			}
			set 
			{
				double nameval;
				double valueval;

				// The check applies only when both name and value parse as numbers. If they parse
				// to different numbers, it throws before base.iValue is set, so the old value
				// stays.
				if (DoesNameLookLikeANumber(iName, out nameval) && DoesNameLookLikeANumber(value, out valueval))
				{
					if (nameval != valueval)
					{
						throw new GEException(ExceptionResources.EnumValueWhereNameLooksLikeNumber, iName, value);
					}
				}
				base.iValue = value;
			}
		}
	}
}
