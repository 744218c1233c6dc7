/*
 * Implements the platform logger contract and declares no members of its own.
 */
using ObmeVo.Accelerate.Contracts.Platform;

namespace ObmeVo.Accelerate.Droid.Platform
{
    public class PlatformLogger : ILogger
    {
    }
}
