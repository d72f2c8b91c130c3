/*
 * Provides WPF binding converters that work in one direction only. CanvasPositionLabelRelative
 * computes a canvas coordinate for a label placed against an arrow. IsEnabledByEdition decides
 * enablement from the license tier plus optional override flags. LocalizedEnumConverter2 looks up
 * display text for enum values in resource sets named after the enum type.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Ghost.ViewModels;
using Ghost.DataModels;
using System.Reflection;
using System.Resources;
using System.Globalization;

namespace Ghost.Converters
{
	public class CanvasPositionLabelRelative : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType,
			object parameter, System.Globalization.CultureInfo culture)
		{
			double vertOffset = 0;

			// Two or three values are accepted, and the count picks the formula below.
			if (values == null || (values.Length != 2 && values.Length != 3))
			{
				throw new ArgumentException("The CanvasPositionLabelRelative\r\n                class requires 2 double values to be passed to it.\r\n                First pass the Total Overall Width, then the\r\n                Control Width to Center.", "values");
			}

			// The converter parameter adds an extra offset. A string parameter is parsed with the
			// current culture.
			if (parameter != null)
				vertOffset = System.Convert.ToDouble(parameter);

			double total;
			double arrowWidth;
			double arrowPosition;

			// Centres a label of width total on the arrow. Example: total 100, arrow width 20,
			// position 50, offset 0 gives 50 - 50 + 10 = 10.
			if (values.Length == 3)
			{
				// These are unboxing casts, so a non-double value such as an unset binding throws
				// InvalidCastException.
				total = ((double)values[0]);
				arrowWidth = ((double)values[1]);
				arrowPosition = ((double)values[2]);
				return (((double)arrowPosition)) - (total / 2.0) + (arrowWidth / 2.0) + vertOffset;
			}
			else
			{
				// Places the label just past the arrow's right edge. Example: width 20 at position
				// 50 gives 70.
				arrowWidth = ((double)values[0]);
				arrowPosition = ((double)values[1]);
				return ((double)arrowPosition) + (arrowWidth) + vertOffset;

			}



		}

		public object[] ConvertBack(object value, Type[] targetTypes,
		   object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}

	public class IsEnabledByEdition : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			object retVal;

			try
			{
				ProductLicenseTier appEdtion = (ProductLicenseTier)values[0];
				// The required tier is parsed by name from ToString, so an enum value and a string
				// both work. The parse is case-sensitive.
				ProductLicenseTier required = (ProductLicenseTier)Enum.Parse(typeof(ProductLicenseTier), values[1].ToString());
				bool? until = null;
				if (values.Length > 2 && values[2] is bool)
				{
					until = (bool?)values[2];
					// A true fourth value inverts the flag.
					if (values.Length > 3 && values[3] is bool && (bool)values[3])
					{
						until = !until;
					}
				}


				// This reduces to the following: a flag of true enables the control, and otherwise
				// the edition must be at least the required tier. Example: a lower tier, flag
				// false and invert true gives a flag of true, so the result is enabled.
				if ((appEdtion >= required || until != null) && (until == null || until != false || appEdtion >= required))
				{
					retVal = true;
				}
				else
				{
					retVal = false;
				}
			}
			catch
			{
				// Any failure enables the control, including missing values or an unknown tier
				// name.
				retVal = true;
			}


			return retVal;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException("Cannot convert back");
		}
	}


	class LocalizedEnumConverter2 : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				string typename = value.GetType().Name;
				// The resource base name is "Ghost.Languages.Enum" plus the enum's type name, and
				// the key is the value's name.
				string resourcename = string.Format("Ghost.Languages.Enum{0}", typename);

				string description = value.ToString();

				ResourceManager resourceManager2 = new System.Resources.ResourceManager(resourcename, ApplicationModel.Assembly);
				// When the resource set is missing, the exception lands in the catch, which
				// returns the plain name. A missing key yields null, which falls back below.
				description = resourceManager2.GetString(value.ToString(), CultureInfo.CurrentUICulture);

				if (string.IsNullOrEmpty(description))
				{
					description = value.ToString();
				}


				return description;
			}
			catch (Exception e)
			{
				Console.WriteLine("Failed to convert enum to localized value: {0}", e.Message);
				// A null value throws at GetType and ends up here, so it renders as an empty
				// string.
				if (value == null)
				{
					return "";
				}

				return value.ToString();
			}
		}

		public object ConvertBack(object value, Type targetType,
		   object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
