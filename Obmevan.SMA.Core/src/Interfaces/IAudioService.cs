/*
 * Contract for playing an audio file identified by its filename.
 */
namespace Obmevan.SMA.Core.Interfaces
{
    public interface IAudioService
    {
        void PlayAsync(string filename);
    }
}
