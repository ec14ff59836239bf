/*
 * Contract that asynchronously turns a relative path into a full address.
 */
using System;
using System.Threading.Tasks;

namespace Cactus.Resolving
{
    public interface ISiteResolver
    {
        Task<Uri> GetAddress(string relativePart);
    }
}
