/*
 * Contract that returns an HttpClient for a given base URL string.
 */
using System.Net.Http;

namespace belroRel.Services
{
    public interface IAPIClientService
    {
        HttpClient GetNativeClient(string baseUrl);
    }
}
