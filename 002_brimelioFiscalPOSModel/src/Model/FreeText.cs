/*
 * A free-text print line with bold, italic, double-height, underline and alignment settings.
 */
using Newtonsoft.Json;
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class FreeText {
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool DoubleHeight { get; set; }
        public bool Underline { get; set; }
        public AlignType AlignType { get; set; }
        /// <summary>
        /// This is a numeric view of AlignType that is kept out of JSON, so only the enum itself is
        /// serialized.
        /// </summary>
        [JsonIgnore]
		public Int16 AlignTypeID {
            get { return (Int16)AlignType; }
            set { AlignType = (AlignType)value; }
        }
        public string Text { get; set; }
    }
}
