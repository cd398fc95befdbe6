/*
 * Keeps a fixed-size circular queue of characters: Add writes at inIdx and GetChar reads at
 * outIdx, and each index wraps to zero at the array end.
 */
namespace Raylib.IO.Serial
{
    public class MiRingBuffer
    {
        public char[] data;
        public int inIdx;
        public int outIdx;

        public MiRingBuffer(int size)
        {
            data = new char[size];
            inIdx = 0;
            outIdx = 0;
        }

        public void IncInIdx()
        {
            // Wraps before reaching Length, so in a buffer of size 8 the index steps 6, 7, 0.
            if (inIdx + 1 == data.Length)
            {
                inIdx = 0;
                return;
            }
            inIdx++;
        }

        public void IncOutIdx()
        {
            if (outIdx + 1 == data.Length)
            {
                outIdx = 0;
                return;
            }
            outIdx++;
        }

        public void Clear()
        {
            // Discards pending characters by moving the read index up to the write index; data
            // itself is left as is.
            outIdx = inIdx;
        }

        public void Add(char c)
        {
            data[inIdx] = c;
            IncInIdx();
        }

        public char GetChar()
        {
            // Callers check Count first; with nothing pending, this returns whatever the slot last
            // held.
            char c = data[outIdx];
            IncOutIdx();
            return c;
        }

        public int Count
        {
            get
            {
                // A read index ahead of the write index means the writes have wrapped: size 8,
                // outIdx 6, inIdx 2 gives 8 − 6 + 2 = 4 pending. Equal indices read as empty, so
                // at most Length − 1 pending characters can be told apart from empty.
                if (outIdx > inIdx)
                {
                    return data.Length - outIdx + inIdx;
                }
                else
                {
                    return inIdx - outIdx;
                }
            }
        }
    }
}
