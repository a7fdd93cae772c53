/*
 * Task queue: AddRequest reports acceptance as a bool, Clear empties it, and DoneProcessing
 * signals completion.
 */
using System;
using System.Threading.Tasks;

namespace Quadarix.Mobile.Core
{
    public interface IPclProcessingQueue
    {
        bool AddRequest(Task task);
        event EventHandler DoneProcessing;
        void Clear();
    }
}
