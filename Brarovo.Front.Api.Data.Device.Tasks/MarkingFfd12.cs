/*
 * Holds a serializable group of values (a list of barcode strings, an integer status, a
 * fractional-amount flag and three optional integers), all set by the constructor and read or
 * replaced through plain properties that store and return the fields unchanged.
 */
namespace Brarovo.Front.Api.Data.Device.Tasks
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The attribute lets formatters that honour it write out the private fields, which hold all of
    /// the object's state.
    /// </summary>
    [Serializable]
    public class MarkingFfd12
    {
        private List<string> barcodes;
        private int status;
        private bool isFractionalAmount;
        /// <summary>
        /// These three are nullable, so an absent numerator, denominator or unit stays null rather
        /// than zero, and the class does not tie them to isFractionalAmount.
        /// </summary>
        private int? amountNumerator;
        private int? amountDenominator;
        private int? unit;

        public List<string> Barcodes
        {
            // Returns the stored list itself, so a caller who adds or removes barcodes changes
            // this object's contents.
            get { return this.barcodes; }
            set { this.barcodes = value; }
        }

        public int Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        public bool IsFractionalAmount
        {
            get { return this.isFractionalAmount; }
            set { this.isFractionalAmount = value; }
        }

        public int? AmountNumerator
        {
            get { return this.amountNumerator; }
            set { this.amountNumerator = value; }
        }

        public int? AmountDenominator
        {
            get { return this.amountDenominator; }
            set { this.amountDenominator = value; }
        }
        
        public int? Unit
        {
            get { return this.unit; }
            set { this.unit = value; }
        }

        public MarkingFfd12(List<string> barcodes, int status, bool isFractionalAmount, int? amountNumerator, 
            int? amountDenominator, int? unit)
        {
            // Each argument is stored as given with no null or range checks, so the barcodes list
            // stays shared with the caller.
            this.barcodes = barcodes;
            this.status = status;
            this.isFractionalAmount = isFractionalAmount;
            this.amountNumerator = amountNumerator;
            this.amountDenominator = amountDenominator;
            this.unit = unit;
        }
    }
}
