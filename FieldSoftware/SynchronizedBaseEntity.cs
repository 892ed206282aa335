namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// A BaseEntity whose change notifications run through its Synchronizer, so a view bound to it
    /// is updated on its own thread.
    /// </summary>
    public abstract class SynchronizedBaseEntity : BaseEntity, ISynchronizable
    {
        private ISynchronizer synchronizer = NullSynchronizer.Instance;

        public ISynchronizer Synchronizer
        {
            get { return synchronizer; }
            set { synchronizer = value ?? NullSynchronizer.Instance; }
        }

        protected override void OnPropertyChanging(string propertyName)
        {
            synchronizer.Invoke(() => base.OnPropertyChanging(propertyName));
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            synchronizer.Invoke(() => base.OnPropertyChanged(propertyName));
        }
    }
}
