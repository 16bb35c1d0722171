/*
 * Declares an asynchronous callback that takes an AccessToken and returns a Task of AccessToken.
 */
using System.Threading.Tasks;
using UC.Common.Core;

namespace Device.Goto.Client
{
    public delegate Task<AccessToken> RefreshTokenDelegate(AccessToken token);
}
