/*
 * Plays a sound identified by a resource name; the player is disposable.
 */
using System;

namespace CalvaVo.FieldSoftware
{
    public interface ISoundPlayer : IDisposable
    {
        void Play(string resourceName);
    }
}
