using System.Collections.Generic;

namespace Raylib.Calc
{
	/// <summary>
	/// Queue that has a max length, when the max length is reached and you add more to it, the oldest thing in the queue is removed.
	/// </summary>
	public class FixedLengthQueue<T> : Queue<T>
	{
		#region Fields
		private int limit;
		#endregion
		#region Properties
		public int Limit
		{
			get{ return this.limit; }
		}
		//New queue with a max length of the given limit.
		public FixedLengthQueue(int limit) 
		{ 
			this.limit = limit; 
		}
		//Add a item to the queue, removing the oldest item if the queue is full.
		public new void Enqueue(T item)
		{
			// Trimming before adding keeps Count at most limit afterward. A limit of zero or less
			// makes Dequeue throw on an empty queue.
			checkLimit();
			base.Enqueue(item);
		}
		//Get rid of the oldest items in the queue while it is full.
		protected void checkLimit()
		{
			while (this.Count >= limit)
				this.Dequeue();
		}
		#endregion
	}
}
