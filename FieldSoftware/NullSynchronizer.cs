using System;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// Represents a synchronizer instance which actually does nothing.  Useful for places where we don't have a synchronizer.
    /// </summary>
    public class NullSynchronizer : ISynchronizer
    {
        /// <summary>
        /// Created on first access to Instance and shared by all callers.
        /// </summary>
        private static NullSynchronizer instance;

        public static NullSynchronizer Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NullSynchronizer();
                }

                return instance;
            }
        }

        /// <summary>
        /// Just immediately invoke the action.
        /// </summary>
        /// <param name="action">Action to invoke.</param>
        public void Invoke(Action action)
        {
            // Runs synchronously on the calling thread. Exceptions from the action reach the
            // caller.
            action();
        }
    }
}
