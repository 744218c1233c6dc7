/*
 * Contract for fetching a User and a profile picture as raw bytes, both asynchronously and without
 * arguments.
 */
using ObmeVo.Accelerate.Contracts.Entities;
using System.Threading.Tasks;

namespace ObmeVo.Accelerate.Contracts.Services
{
    public interface IAuthorizationService
    {
        Task<User> Get();

        Task<byte[]> GetProfilePicture();
    }
}
