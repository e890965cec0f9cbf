using System;
using System.Globalization;
using System.Windows.Controls;

namespace DYMO.CALROREX
{
    /************************************************************************
    * ValidatedDataSource
    *   
    * Description:
    *   This is a data source for validation. It is a simple mapping
    *   of whatever various elements in the UI that require validation
    *   to strongly-typed variables that can be validated against 
    *   ValidationRules.
    *   
    * Editing Notes: If there are any other elements whose values
    *   need to be validated, add them here.
    * 
    ************************************************************************/
    public class ValidatedDataSource
    {
        /// <summary>
        /// All three values start at 0. The text boxes are bound to this shared resource, and their
        /// text is replaced in InitializeEditor.
        /// </summary>
        public ValidatedDataSource()
        {
            _format = 0;
            _start = 0;
            _counter = 0;
        }

        public int FormatWidth
        {
            get
            {
                return _format;
            }

            set
            {
                _format = value;
            }
        }

        public int Start
        {
            get
            {
                return _start;
            }

            set
            {
                _start = value;
            }
        }

        public int Counter
        {
            get
            {
                return _counter;
            }

            set
            {
                _counter = value;
            }
        }

        private int _format;
        private int _start;
        private int _counter;
    }

    /************************************************************************
    * IntegerInRangeValidationRule
    *   
    * Description:
    *   This Validation rule takes an string and checks that it can be converted
    *   to an integer, and that its value is within a min and max.
    * 
    ************************************************************************/
    public class IntegerInRangeValidationRule : ValidationRule
    {
        /// <summary>
        /// The default range is a tenth of Int32 in each direction: -2147483648/10 = -214748364 and
        /// 2147483647/10 = 214748364 (integer division). Min and Max can be set in XAML to narrow
        /// it.
        /// </summary>
        public IntegerInRangeValidationRule()
        {
            _min = Int32.MinValue/10;
            _max = Int32.MaxValue/10;
        }

        /// <summary>
        /// PropertyName is stored but Validate never reads it.
        /// </summary>
        public string PropertyName
        {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

        public int Min
        {
            get
            {
                return _min;
            }

            set
            {
                _min = value;
            }
        }

        public int Max
        {
            get
            {
                return _max;
            }

            set
            {
                _max = value;
            }
        }

        /// <summary>
        /// The value is cast to string. A non-string value throws InvalidCastException, which the
        /// catch below turns into a failed result.
        /// </summary>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int     intVal = 0;

            try
            {
                // convert the input value to an integer. An empty string will 
                // be considered 0, not an error explicitly.
                if (((string)value).Length > 0)
                    intVal = Int32.Parse((string)value);
            }
            catch(Exception e)
            {
                return new ValidationResult(false, 
                                String.Format(Properties.Resources.CounterPropertiesDialogValidationErr1, e.Message)); 
            }       
 
            // check that it is within our min / max range
            if (intVal < Min || intVal > Max)
            {
                return new ValidationResult(false, 
                                String.Format(Properties.Resources.CounterPropertiesDialogValidationErr2, _min, _max)); 
            }

            return new ValidationResult(true, null); 
        }
        private int _min;
        private int _max;
        private string      _propertyName=string.Empty;
    }
}
