/*
 * Wraps a typed receipt line whose value is stored as JSON text. ToValue deserializes that text on
 * its first call and caches the object.
 */
using Newtonsoft.Json;
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class Item {
        private Object _jsonObject;

        public virtual ItemType ItemType { get; set; }
        public String JsonValue { get; set; }

        /// <summary>
        /// The T given on the first successful call decides the cached object; later calls only
        /// cast that object to their own T. An empty JsonValue returns default(T).
        /// </summary>
        public T ToValue<T>() {
            if (_jsonObject == null) {
                if (!String.IsNullOrEmpty(JsonValue))
                    _jsonObject = JsonConvert.DeserializeObject<T>(JsonValue);
            }

            if (_jsonObject == null)
                return default(T);

            return (T)_jsonObject;
        }

        /// <summary>
        /// Subtotal lines need no value. Every other line counts as valid only after ToValue has
        /// produced a non-null object.
        /// </summary>
        public bool IsValidValue() {
            if (this.ItemType == ItemType.Subtotal)
                return true;

            return (_jsonObject != null);
        }

        public void ToJson(object value) {
            JsonValue = Routines.JsonText(value);
        }

        /// <summary>
        /// The value is serialized through Routines.JsonText, so a null value leaves JsonValue as
        /// an empty string.
        /// </summary>
        public static Item NewItem(ItemType itemType, object itemValue) {
            var item = new Item() { ItemType = itemType };
            item.ToJson(itemValue);
            return item;
        }
    }
}
