/*
 * List of heads that adds and finds them by their addr field.
 */
using System.Collections.Generic;

namespace Raylib.IO.Serial
{
    public class MiHeads: List<MiHead>
    {
        public void AddHead(int headAddr)
        {
            var head = new MiHead();
            head.addr = headAddr;
            Add(head);
        }

        /// <summary>
        /// Returns the first matching head's position or -1; AddHead does not reject duplicate
        /// addresses.
        /// </summary>
        public int IndexOf(int headAddr)
        {
            for (var i = 0; i < Count; i++)
            {
                if (this[i].addr == headAddr)
                    return i;
            }

            return -1;
        }
    }
}
