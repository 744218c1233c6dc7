/*
 * Contract for reading a UserProfile and for saving or deleting interest areas. Saving takes a
 * whole profile, deleting takes one JobDomainTech, and both return an OperationResponse.
 */
using ObmeVo.Accelerate.Contracts.Entities;
using System.Threading.Tasks;

namespace ObmeVo.Accelerate.Contracts.Services
{
    public interface IUserService
    {
        Task<UserProfile> GetUserProfile();

        Task<OperationResponse> SaveInterestArea(UserProfile userProfile);

        Task<OperationResponse> DeleteInterestArea(JobDomainTech jobDomainTech);
    }
}
