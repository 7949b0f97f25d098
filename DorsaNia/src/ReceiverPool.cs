/*
 * Maps receiver names, ignoring case, to pool entries. AllAvailable is true only when every entry
 * is available, which also makes it true for an empty pool.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace DorsaNia
{
    class ReceiverPool : Dictionary<string, ReceiverPoolEntry>
    {
        public ReceiverPool() : base(StringComparer.InvariantCultureIgnoreCase) { }

        public bool AllAvailable
        {
            get
            {
                foreach (var receiver in this)
                {
                    if (!receiver.Value.IsAvailable) { return false; }
                }
                return true;
            }
        }
    }
}
