using System.Globalization;
using System.Windows.Controls;

namespace MobileDisplayModeMgr.ValidationRules
{
    /// <summary>
    /// Accepts integer text between Min and Max inclusive. When Interval is not zero, the value
    /// must also be a multiple of Interval counted from zero. With 2400, 9500 and 100, the value
    /// 2450 fails and 2500 passes.
    /// </summary>
    public class IntValidationRule : ValidationRule
    {
        /// <summary>
        /// sets the minimum value that will pass validation
        /// </summary>
        public int Min { get; set; }

        /// <summary>
        /// sets the maximum value that will pass validation
        /// </summary>
        public int Max { get; set; }

        /// <summary>
        /// sets the interval that the input must pass
        /// ie 50 will pass when 50, 100, 150....
        /// </summary>
        public int Interval { get; set; }


        /// <summary>
        /// An Interval of zero skips the step check, which also avoids a division by zero.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int number;
            try
            {
                // Empty, non-numeric, overflowing or non-string input all fail here.
                number = int.Parse((string)value);
            } 
            catch 
            {
                return new ValidationResult(false, "Invalid Input");
            }
            
            // is number in the range
            if (number >= Min && number <= Max)
            {
                // does user care about intervals
                if (Interval == 0 || number % Interval == 0)
                {
                    return ValidationResult.ValidResult;
                }
                else
                {
                    return new ValidationResult(false, $"Invalid Input: input must be an interval of {Interval}") ;
                }
            }
            else
            {
                return new ValidationResult(false, "Invalid Input");
            }
        }
    }
}
