using System;

namespace BrilaRia
{
    /// <summary>
    /// Static helpers that turn numbers, masses, times and coordinates into display strings.
    /// </summary>
    public class TruncMethods
    {
        /// <summary>
        /// Trunc numbers using second values
        /// </summary>
        /// <param name="truncNum"></param>
        /// <returns></returns>
        public static double TruncNumToDouble(string truncNum)
        {
            //Remove the colons
            truncNum = truncNum.Replace(",", string.Empty);

            //Find the decimal position
            int decimalPos = truncNum.IndexOf(".");
            int fractionDigits = truncNum.TrimEnd('K', 'M', 'B', 'T').Length - decimalPos - 1;

            //Remove the abbreviations and replace them with digets
            truncNum = truncNum.Replace("K", "000");
            truncNum = truncNum.Replace("M", "000000");
            // The decimal position is read before these suffixes expand into zeros.
            truncNum = truncNum.Replace("B", "000000000");
            truncNum = truncNum.Replace("T", "000000000000");

            //If there is a decimal point, cut it off and remove it;
            if (decimalPos != -1)
            {
                // The resulting string must parse as a double, or double.Parse throws.
                truncNum = truncNum.Substring(0, truncNum.Length - fractionDigits);
                truncNum = truncNum.Replace(".", string.Empty);
            }

            //Return a double
            return double.Parse(truncNum);
        }

        /// <summary>
        /// Truncs a large number with K, M, B, T => input as double
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string TruncLargeNum(double number)
        {
            // The double is formatted with the current culture before the digits are counted.
            return TruncLargeNum(number.ToString());
        }

        /// <summary>
        /// Truncs a large number with K, M, B, T => input as string
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string TruncLargeNum(string number)
        {
            //Only proceed is the number is parseable to a double
            double tmp;
            // Text that does not parse is returned unchanged.
            if (!Double.TryParse(number, out tmp))
            {
                return number;
            }

            //Cut any decimals and trunc to a length (3, 2, 1) i.e. 123(abc) -> (123).abc (123)
            int decimalIndex = number.IndexOf(".");
            if (decimalIndex != -1)
            {
                // Only the integer digits decide the suffix, and the fraction is dropped without
                // rounding.
                number = number.Substring(0, decimalIndex);
            }

            //Truncuate the number based on its length
            switch (number.Length)
            {
                //Thousand
                case 4:
                    // e.g. "1500" -> "150" -> "1.50" -> "1.5K", and "1000" -> "1K".
                    return number.Substring(0, 3).Insert(1, ".").TrimEnd('0').TrimEnd('.') + "K";
                case 5:
                    // e.g. "12340" -> "1234" -> "12.34K".
                    return number.Substring(0, 4).Insert(2, ".").TrimEnd('0').TrimEnd('.') + "K";
                case 6:
                    // e.g. "123400" -> "1234" -> "123.4K".
                    return number.Substring(0, 4).Insert(3, ".").TrimEnd('0').TrimEnd('.') + "K";

                //Million
                case 7:
                    return number.Substring(0, 3).Insert(1, ".").TrimEnd('0').TrimEnd('.') + "M";
                case 8:
                    return number.Substring(0, 4).Insert(2, ".").TrimEnd('0').TrimEnd('.') + "M";
                case 9:
                    return number.Substring(0, 4).Insert(3, ".").TrimEnd('0').TrimEnd('.') + "M";

                //Billion
                case 10:
                    return number.Substring(0, 3).Insert(1, ".").TrimEnd('0').TrimEnd('.') + "B";
                case 11:
                    return number.Substring(0, 4).Insert(2, ".").TrimEnd('0').TrimEnd('.') + "B";
                case 12:
                    return number.Substring(0, 4).Insert(3, ".").TrimEnd('0').TrimEnd('.') + "B";

                //Trillion
                case 13:
                    return number.Substring(0, 3).Insert(1, ".").TrimEnd('0').TrimEnd('.') + "T";
                case 14:
                    return number.Substring(0, 4).Insert(2, ".").TrimEnd('0').TrimEnd('.') + "T";
                case 15:
                    return number.Substring(0, 4).Insert(3, ".").TrimEnd('0').TrimEnd('.') + "T";

                // Fewer than 4 or more than 15 characters come back as is. A leading minus sign
                // counts toward the length.
                default:
                    return number;

            }
        }

        /// <summary>
        /// Truncs a Measurement if needed
        /// Rvg. 1.0 m => 1m
        /// Rtg. 1 000 000.0m => 1M.kem
        /// Rtg. 1 000 000 000.0m => 1Gm
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="measurement"></param>
        /// <returns></returns>
        public static string TruncMeasurement(double amount, string measurement)
        {
            //micro
            if (amount < 0.000001)
            {
                // Zero and negative amounts also land here, e.g. 0.0000005 -> "0.5µ" + unit.
                return (amount * 1000000).ToString() + "µ" + measurement;
            }
            //milli
            else if (amount < 0.001)
            {
                return (amount * 1000).ToString() + "m" + measurement;
            }
            //giga
            else if (amount >= 1000000000)
            {
                return (amount / 1000000000).ToString() + "G" + measurement;
            }
            //mega
            else if (amount > 1000000)
            {
                // e.g. 2500000 -> TruncLargeNum(2.5), which is "2.5" by the default case, giving
                // "2.5M" + unit.
                return TruncLargeNum(amount / 1000000).ToString() + "M" + measurement;
            }
            //kilo
            else if (amount > 1000)
            {
                // No rounding, e.g. 1500.25 -> "1.50025K".
                return (amount / 1000).ToString() + "K" + measurement;
            }
            //default
            else
            {
                return amount.ToString() + measurement;
            }
        }

        /// <summary>
        /// Truncs the Weight if needed
        /// Rvg. 10.0g => 10g
        /// Rtg. 1 000 000.0g => 1M.kg
        /// Rtg. 1 000 000 000.0g => 1Gg
        /// </summary>
        /// <param name="mass"></param>
        /// <returns></returns>
        public static string TruncWeight(double mass)
        {
            //micro
            if (mass < 0.000001)
            {
                return (mass * 1000000).ToString() + "µg";
            }
            //milli
            else if (mass < 0.001)
            {
                return (mass * 1000).ToString() + "mg";
            }
            //mega
            else if (mass > 1000000)
            {
                // Millions of grams are labelled "t", e.g. 3000000 -> "3t".
                return TruncLargeNum(mass / 1000000).ToString() + "t";
            }
            //kilo
            else if (mass > 1000)
            {
                return (mass / 1000).ToString() + "Kg";
            }
            //default
            else
            {
                return mass.ToString() + "g";
            }
        }

        /// <summary>
        /// Truns time to seconds to a string reperesting minutes and seconds
        /// </summary>
        /// <param name="time">time to trunc</param>
        /// <returns></returns>
        public static string TruncTime(long time)
        {
            // e.g. 90061 -> "1d 1h 1m ". Seconds are left out once days appear, each part ends
            // with a space, and 0 gives an empty string.
            string truncTime = string.Empty;
            bool hasDays = false;

            long tmp = time / 86400;
            time = time % 86400;
            if (tmp > 0)
            {
                truncTime += tmp + "d ";
                hasDays = true;
            }

            tmp = time / 3600;
            time = time % 3600;
            if (tmp > 0)
            {
                truncTime += tmp + "h ";
            }

            tmp = time / 60;
            time = time % 60;
            if (tmp > 0)
            {
                truncTime += tmp + "m ";
            }

            tmp = time;
            if (tmp > 0 && !hasDays)
            {
                truncTime += tmp + "s ";
            }

            return truncTime;
        }

        /// <summary>
        /// Adds commas to the number
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string AddCommas(double number)
        {
            // "{0:n}" gives two culture-formatted decimals, which the last three characters
            // remove, e.g. 1234567.891 -> "1,234,567.89" -> "1,234,567". The rounding happens
            // first, so 0.999 gives "1".
            string truncation = String.Format("{0:n}", number);

            return truncation.Substring(0, truncation.Length - 3);
        }

        /// <summary>
        /// Adds commas to the number
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string AddCommas(string number)
        {
            int decimalStart = number.IndexOf(".");
            string output = String.Empty;

            //Do the macking on the decimal numbers
            if (decimalStart == -1)
            {
                // A comma goes before every third digit counted from the right, e.g. "1234567" ->
                // "1,234,567". A sign character counts as a digit.
                for (int i = number.Length - 1; i >= 0; i--)
                {
                    output = number.Substring(i, 1) + output;
                    if (((number.Length - i) % 3 == 0 && i != 0))
                    {
                        output = "," + output;
                    }
                }
            }
            else
            {
                for (int i = decimalStart - 1; i >= 0; i--)
                {
                    output = number.Substring(i, 1) + output;
                    if (((decimalStart - i) % 3 == 0 && i != 0))
                    {
                        output = "," + output;
                    }
                }

                // The fractional part is appended untouched.
                output = output + "." + number.Substring(decimalStart + 1, number.Length - decimalStart - 1);
            }

            return output;
        }

        /// <summary>
        /// Cuts without rounding, e.g. ("1,234.5678", 2) -&gt; "1234.56". Commas are removed even
        /// when there is no decimal point, and a shorter fraction is kept as is.
        /// </summary>
        public static string TruncString(string number, int desiredNumberOfDigitsAfterDecimal)
        {
            //Remove commas
            number = number.Replace(",", string.Empty);

            //Find the decimal point
            int decimalPosInMassKg = number.IndexOf(".");

            //Exit if no decimals
            if (decimalPosInMassKg == -1)
            {
                return number;
            }

            //Create the new trunc string
            string truncKgsMasses = number.Substring(0, decimalPosInMassKg + 1);

            //Add decimals from original
            for (int i = 0; i < desiredNumberOfDigitsAfterDecimal; i++)
            {
                if(decimalPosInMassKg + i + 1 < number.Length)
                {
                    truncKgsMasses += number[decimalPosInMassKg + 1 + i];
                }
            }

            //Return the new string
            return truncKgsMasses;
        }

        /// <summary>
        /// Converts lat in decimals to a string
        /// </summary>
        /// <param name="latitude"></param>
        /// <returns></returns>
        public static string NumberToLatitude(float latitude)
        {
            //Select the appropriate N + S
            if (latitude < 0)
            {
                // e.g. -12.5 -> "12.5°S", and 0 is labelled N.
                return Math.Abs(latitude) + "°S";
            }
            else
            {
                return (latitude) + "°N";
            }
        }

        /// <summary>
        /// Converts long in decimals to a string
        /// </summary>
        /// <param name="longitude"></param>
        /// <returns></returns>
        public static string NumberToLongitude(float longitude)
        {
            //Select the appropriate W + E
            if (longitude < 0)
            {
                // e.g. -70 -> "70°W", and 0 is labelled E.
                return Math.Abs(longitude) + "°W";
            }
            else
            {
                return (longitude) + "°E";
            }
        }
    }
}
