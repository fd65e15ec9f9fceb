/*
 * Validates and parses unit strings. The list of known units comes from the Units entry of an
 * IUIService's StandardValues, reached from the descriptor context through ITmServiceManager. That
 * list feeds both the non-exclusive drop-down, where other text may be typed, and ParseUnits,
 * which splits a string like "mV" into an SiPrefix scale and a base unit. ConvertFrom checks only
 * characters, not membership in the list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Properties;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    public class UnitsConverter : StringConverter
    {
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }


        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            IUIService uiService = GetUIService(context);
            if ((uiService != null) && (uiService.StandardValues["Units"] is string[]))
            {
                StandardValuesCollection units = new StandardValuesCollection((string[])uiService.StandardValues["Units"]);
                return units;
            }
            // Null when no service or no string array is available, matching
            // GetStandardValuesSupported returning false.
            return null;
        }


        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            IUIService uiService = GetUIService(context);
            if ((uiService != null) && (uiService.StandardValues["Units"] is string[]))
            {
                return true;
            }
            return false;
        }


        public override bool CanConvertFrom(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, destinationType);
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string result = ((string)value).Trim();

                // After trimming, any character other than a letter, digit, underscore, percent or
                // slash is rejected with a plain Exception. For example, "dB/Hz" passes, while "m
                // V" or "Ω" throws.
                if (Regex.IsMatch(result, "[^A-Za-z0-9_%/]", RegexOptions.Singleline) == true)
                {
                    throw new Exception(Resources.InvalidUnitValue);
                }
                // StringConverter hands back the trimmed text itself.
                return base.ConvertFrom(context, culture, result);
            }
            return base.ConvertFrom(context, culture, value);
        }


        private static IUIService GetUIService(IServiceProvider context)
        {
            if (context == null)
            {
                return null;
            }

            // Takes two hops: the context must supply an ITmServiceManager, which in turn supplies
            // the IUIService. A gap at either step gives null.
            ITmServiceManager serviceProvider = (ITmServiceManager)context.GetService(typeof(ITmServiceManager));
            if (serviceProvider != null)
            {
                IUIService uiService = (IUIService)serviceProvider.GetService(typeof(IUIService));
                return uiService;
            }
            return null;
        }


        public bool ParseUnits(IServiceProvider context, string units, out SiPrefix scale, out string baseUnits)
        {
            // Default overload: it reports failure by returning false and accepts only base units
            // from the known list.
            return ParseUnits(context, units, out scale, out baseUnits, false, true);
        }


        public bool ParseUnits(IServiceProvider context, string units,
                               out SiPrefix scale, out string baseUnits,
                               bool throwException,
                               bool limitToKnownBaseUnits)
        {
            // The out values are set first, so every false return leaves empty base units and
            // unity scale.
            baseUnits = string.Empty;
            scale = SiPrefix.Default;

            ArrayList supportedUnits = null;
            IUIService uiService = GetUIService(context);

            string[] standardValues = null;
            if (uiService != null)
            {
                standardValues = uiService.StandardValues["Units"] as string[];
            }
            if (standardValues != null)
            {
                supportedUnits = new ArrayList(standardValues);
            }

            // With no known list, strict mode fails at once. Otherwise supportedUnits stays null,
            // and every later check accepts any remainder.
            if (supportedUnits == null)
            {
                if (limitToKnownBaseUnits == true)
                {
                    if (throwException == true)
                    {
                        throw new UnitConversionException(
                            string.Format(Resources.Culture,
                                          Resources.UnitConversionException,
                                          units));
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // we first try to match full prefixes.
            string[] values = Enum.GetNames(typeof(SiFullPrefix));
            // Full prefix names match case-insensitively, in Enum.GetNames order. The first name
            // whose remainder passes GetSuffix wins; a name that matches but leaves an unknown
            // unit lets the search continue.
            foreach (string value in values)
            {
                if (units.ToLower().StartsWith(value.ToLower()))
                {
                    string suffix = GetSuffix(units.Substring(value.Length), supportedUnits);
                    if (suffix != null)
                    {
                        baseUnits = suffix;
                        scale = ConvertFullPrefixToPrefix((SiFullPrefix)Enum.Parse(typeof(SiFullPrefix), value, false));
                        return true;
                    }
                }
            }

            // cannot find a match for full prefixes, try prefixes.
            string[] prefixes = SiPrefix.Prefixes;
            // Short symbols match case-sensitively, so "M" and "m" stay distinct, and the empty
            // unity symbol is skipped. Hashtable order decides which symbol wins when several
            // would fit. With "V" listed, and if no full name matched first, "mV" gives scale -3
            // and base "V".
            foreach (string prefix in prefixes)
            {
                string tempPrefix = prefix;
                if (!string.IsNullOrEmpty(tempPrefix) && units.StartsWith(tempPrefix))
                {
                    string suffix = GetSuffix(units.Substring(tempPrefix.Length), supportedUnits);
                    if (suffix != null)
                    {
                        baseUnits = suffix;
                        scale = new SiPrefix(tempPrefix);
                        return true;
                    }
                }
            }

            // no prefix matched, try the units as they are.
            if (supportedUnits == null || supportedUnits.Contains(units))
            {
                // This whole-string fallback uses unity scale. It is how a listed unit that is
                // itself a prefix letter, such as "m" alone, resolves.
                baseUnits = units;
                scale = SiPrefix.Default;
                return true;
            }

            // Throw exception if the unit cannot be found
            if (throwException == true)
            {
                throw new UnitConversionException(
                    string.Format(Resources.Culture,
                                  Resources.UnitConversionException,
                                  units));
            }

            return false;
        }


        private string GetSuffix(string suffix, ArrayList suffixes)
        {
            // An empty remainder means the whole string was a prefix, so it is left for the
            // whole-unit check.
            if (string.IsNullOrEmpty(suffix))
            {
                return null;
            }

            string result;
            // One leading '-' or space is dropped, so "k-Hz" and "k Hz" resolve like "kHz". List
            // membership is then an exact, case-sensitive match.
            if (suffix[0] == '-' || suffix[0] == ' ')
            {
                result = suffix.Substring(1);
            }
            else
            {
                result = suffix;
            }

            if (suffixes == null || suffixes.Contains(result))
            {
                return result;
            }

            return null;
        }


        public static SiPrefix ConvertFullPrefixToPrefix(SiFullPrefix fullPrefix)
        {
            // SiPrefix throws ArgumentException when the enum's numeric value is not one of its
            // exponents.
            return new SiPrefix(fullPrefix);
        }
    }
}
