/*
 * Fixed-capacity ring buffer in which Enqueue advances front and writes there, Dequeue advances
 * back and reads there, and both indices wrap to zero through Increment. Adding to a full queue or
 * taking from an empty one logs an error instead of throwing. Both indices start at -1, which
 * Clear restores without clearing the stored elements.
 */
using System;
using UnityEngine;

namespace Railways
{
    [Serializable]
    public class CircularQueue<T>
    {

        T[] array;
        int front;
        int back;

        public CircularQueue(int maxSize)
        {
            maxSize = Mathf.Max(0, maxSize);
            array = new T[maxSize];
            front = back = -1;
        }

        /// <summary>
        /// Wraps at array.Length, so with capacity 4 index 3 becomes 0.
        /// </summary>
        private int Increment(int number)
        {
            number++;
            //check if front needs to circle around queue
            if (number >= array.Length)
            {
                number = 0;
            }
            
            return number;
        }

        public void Enqueue(T element)
        {
            //Check if the queue is actually full
            if (CanAddToQueue())
            {
                front = Increment(front);
                array[front] = element;
                InitBack();
            }
            else
            {
                Debug.LogError("Queue is full.Element was not added");
            }
        }

        /// <summary>
        /// Full when the slot after front is the one back last read.
        /// </summary>
        private bool CanAddToQueue()
        {
            return Increment(front) != back;
        }

        /// <summary>
        /// Moves back off -1 once front reaches slot 0, so Empty starts comparing the two indices.
        /// </summary>
        private void InitBack()
        {
            //sets the start of the queue to not be blocked
            if (front == 0)
            {
                back = 0;
            }
        }

        public T Dequeue()
        {
            if (Empty)
            {
                Debug.LogError("Queue is empty.");
                return array[0];
            }

            back = Increment(back);
            return array[back];
        }

        private bool Empty
        {
            get
            {
                return back == -1 || back >= front;
            }
        }

        public void Clear()
        {
            front = back = -1;
        }

    }
}
