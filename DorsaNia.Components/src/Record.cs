/*
 * A read-only, positional collection of Field values with optional lookup by column name. When a
 * header list is given, it names fields by position, so header[i] names fields[i]. Without it,
 * name lookups find nothing and GetNames returns null. Both lists are exposed through read-only
 * wrappers over the lists passed in, so later changes to those lists still show through.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace DorsaNia.Components
{
    public class Record : ICollection<Field>
    {
        System.Collections.ObjectModel.ReadOnlyCollection<Field> fields;
        System.Collections.ObjectModel.ReadOnlyCollection<string> header;

        public Record(List<Field> fields)
        {
            this.fields = fields.AsReadOnly();
            this.header = null;
        }


        public Record(List<Field> fields, List<string> header)
        {
            this.fields = fields.AsReadOnly();
            this.header = header.AsReadOnly();
        }


        /// <summary>
        /// Positional access; an index outside 0..Count-1 throws, as it does for the list.
        /// </summary>
        public Field this[int index]
        {
            get { return fields[index]; }
        }

        public Field GetByName(string name)
        {
            Field field;

            if (TryGetByName(name, out field))
                return field;

            // A missing name, or no header at all, ends here.
            throw new ArgumentOutOfRangeException();
        }

        public bool TryGetByName(string name, out  Field field)
        {
            field = null;
            if (header != null)
            {
                // Exact, case-sensitive match; with duplicate names, the first position wins.
                int index = header.IndexOf(name);
                if (index != -1)
                {
                    field = fields[index];
                    return true;
                }
            }

            return false;
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<string> GetNames()
        {
            return header;
        }

        /// <summary>
        /// Produces "[Name/Index]=Value" for each field, joined by " ; ". The name part is dropped
        /// when a field has no name, for example "[id/0]=7 ; [1]=x".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (Field field in fields)
            {
                if (sb.Length > 0)
                    sb.Append(" ; ");

                if (String.IsNullOrEmpty(field.Name) == true)
                    sb.Append("[" + field.Index.ToString() + "]=" + field.Value);
                else
                    sb.Append("[" + field.Name + "/" + field.Index.ToString() + "]=" + field.Value);
            }

            return sb.ToString();
        }









        #region ICollection<Field> Members

        public void Add(Field item)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(Field item)
        {
            return fields.Contains(item);
        }

        public void CopyTo(Field[] array, int arrayIndex)
        {
            fields.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return fields.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(Field item)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IEnumerable<Field> Members

        public IEnumerator<Field> GetEnumerator()
        {
            return fields.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return fields.GetEnumerator();
        }

        #endregion
    }
}
