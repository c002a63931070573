/*
 * Mutable key/value pair with an untyped Tag for extra caller data.
 */
namespace brimeLio.Utilities.Generics
{
    public class KeyValueObject<K, V>
    {
        public K Key { get; set; }

        public V Value { get; set; }

        public object Tag { get; set; }

    }
}
