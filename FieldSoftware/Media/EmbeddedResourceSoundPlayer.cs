using System;
using System.IO;
using System.Media;

namespace CalvaVo.FieldSoftware.Media
{
    /// <summary>
    /// Defines an embedded resource sound player.
    /// </summary>
    public class EmbeddedResourceSoundPlayer : ISoundPlayer, IDisposable
    {
        /// <summary>
        /// The sound player.
        /// </summary>
        private SoundPlayer player;

        /// <summary>
        /// Initializes a new instance of the <see cref="EmbeddedResourceSoundPlayer"/> class.
        /// </summary>
        public EmbeddedResourceSoundPlayer()
        {
            player = new SoundPlayer();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="EmbeddedResourceSoundPlayer"/> class.
        /// </summary>
        ~EmbeddedResourceSoundPlayer()
        {
            // Called from the finalizer, so only the flag is set; the managed player is left alone
            // because it may already have been finalized.
            Dispose(false);
        }

        /// <summary>
        /// Gets a value indicating whether the instance is disposed.
        /// </summary>
        public Boolean Disposed { get; private set; }

        /// <summary>
        /// Releases the unmanaged resources used by the object and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        public void Dispose(Boolean disposing)
        {
            // Repeated calls do nothing once Disposed is true.
            if (!Disposed)
            {
                if (disposing && player != null)
                {
                    player.SafeDispose();
                    player = null;
                }

                Disposed = true;
            }
        }

        /// <summary>
        /// Plays the sound.
        /// </summary>
        /// <param name="resourceName">
        /// The resource Name.
        /// </param>
        public void Play(String resourceName)
        {
            Stream stream = GlobalResources.GetStream(resourceName);

            // When no stream is returned, nothing is played.
            if (stream != null)
            {
                player.Stream = stream;

                // SoundPlayer.Play returns at once and plays the sound on another thread.
                player.Play();
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            // Managed cleanup is already done, so the finalizer need not run.
            GC.SuppressFinalize(this);
        }
    }
}
