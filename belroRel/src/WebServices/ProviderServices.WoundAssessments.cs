/*
 * Backend calls for wound assessments, wound images, patient lockout and SMS terms, each
 * delivering its outcome through the Command callbacks passed in. Every method builds a request,
 * sends it through a WSClient client, and parses a successful body with Newtonsoft.Json. It then
 * disposes the request content and picks a callback by status: success goes to OKCommand with the
 * parsed object, 500 to ErrorCommand, and any other status to ConnectionErrorCommand with the raw
 * response. Exceptions go to ExceptionCommand, or to ErrorCommand in GetSMSTermsConditions. Return
 * values differ per method (the parsed object, a constant true, or the raw response), so callers
 * should rely on the commands for the outcome.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;

using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using HtmlAgilityPack;

using System.Linq;
using System.Text;
using Plugin.Settings;

namespace belroRel.WebServices
{
    public partial class ProviderServices
    {
        public async Task<GetWoundAssessmentMuleResponse> getWoundAssessmentsInfo(string ron, Command<GetWoundAssessmentMuleResponse> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            // Starts as an empty instance, so on a non-success status the method returns this
            // empty object rather than null.
            GetWoundAssessmentMuleResponse orderResponse = new GetWoundAssessmentMuleResponse();
            try
            {
                HttpResponseMessage response = new HttpResponseMessage();
                string responseString = string.Empty;

                string url = WSHelperHelper.GetMulesoftServiceUrl() + WSHelperHelper.Verbs.MULESOFT_GET_WOUNDASSESSMENTS_INFO;

                // The JSON body carries a single property, for example {"ron": "12345"}.
                var json = new JObject
                {
                    ["ron"] = ron
                }.ToString();

                // The credential and app identification values are attached as content headers, so
                // they are sent along with the body.
                var content = new StringContent(json, Encoding.UTF8, "application/json");
                content.Headers.Add("client-id", EnvironmentHelper.Configuration.clientId);
                content.Headers.Add("client-secret", EnvironmentHelper.Configuration.clientSecret);
                content.Headers.Add("appId", WSClient.appId);
                content.Headers.Add("clientId", WSClient.clientId);

                var msg = new HttpRequestMessage(HttpMethod.Post, url);
                msg.Content = content;

                // Android sends through its own AndroidClient instance; every other platform uses
                // the shared Client.
                if (Device.RuntimePlatform == Device.Android)
                {
                    response = await WSClient.AndroidClient.SendAsync(msg, HttpCompletionOption.ResponseContentRead);
                }
                else
                {

                    response = await WSClient.Client.SendAsync(msg, HttpCompletionOption.ResponseContentRead);
                }

                if (response.IsSuccessStatusCode)
                {
                    responseString = await response.Content.ReadAsStringAsync();

                    // When no content.
                    if (string.IsNullOrEmpty(responseString) || responseString.Equals("{}"))
                    {
                        orderResponse = null;
                    }
                    else
                    {
                        orderResponse = JsonConvert.DeserializeObject<GetWoundAssessmentMuleResponse>(responseString);
                    }

                }

                // Only the request content is disposed; the response is still needed for the
                // status checks below.
                content.Dispose();

                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(orderResponse);
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
                {
                    orderResponse = null;
                    OKCommand.Execute(orderResponse);
                }
                else if (response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    // ErrorCommand is the non-generic Command, so the message travels as its
                    // untyped parameter.
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);
                }
            }
            catch (Exception e)
            {
                // After an exception, both the returned value and any result seen by callers are
                // null.
                orderResponse = null;
                ExceptionCommand.Execute(e.Message);
            }

            return orderResponse;
        }


        public async Task<bool> GetWoundAssessmentImages(Dictionary<string, string> keyValues, Command<GetWoundAssessmentImageResponse> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            GetWoundAssessmentImageResponse getWoundAssessmentImagesResponses = null;
            try
            {
                HttpResponseMessage response = new HttpResponseMessage();
                string responseString = string.Empty;

                // The image service has its own base URL, separate from the one used by
                // getWoundAssessmentsInfo.
                string url = WSHelperHelper.GetWoundImagesBaseUrl() + WSHelperHelper.Verbs.GET_WOUND_ASSESSMENT_IMAGES;

                // A fixed boundary string is used for every request.
                string formBoundary = "----WebKitFormBoundary7MA4YWxkTrZu0gW";
                MultipartFormDataContent content = new MultipartFormDataContent(formBoundary);
                string boundary = "multipart/form-data; boundary=" + formBoundary;
                // The generated Content-Type is replaced without validation, so the boundary
                // parameter goes out exactly as this unquoted text.
                content.Headers.Remove("Content-Type");
                content.Headers.TryAddWithoutValidation("Content-Type", boundary);

                // Each dictionary entry becomes one form field, in the dictionary's enumeration
                // order.
                List<KeyValuePair<string, string>> keyValuePairs = new List<KeyValuePair<string, string>>();

                foreach (KeyValuePair<string, string> keyValue in keyValues)
                    keyValuePairs.Add(new KeyValuePair<string, string>(keyValue.Key, keyValue.Value));


                StringContent stringContent = null;
                foreach (var keyValuePair in keyValuePairs)
                {
                    // A null value is sent as an empty field; for example {"id": null} posts a
                    // field named id with an empty body. Removing the part's Content-Type leaves
                    // each part with only its Content-Disposition header.
                    stringContent = new StringContent(keyValuePair.Value == null ? "" : keyValuePair.Value, System.Text.Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");

                    content.Add(stringContent, keyValuePair.Key);
                    content.Headers.Remove("boundary");
                }

                // Unlike getWoundAssessmentsInfo, this always uses the shared Client, on Android
                // too.
                response = await WSClient.Client.PostAsync(url, content);

                if (response.IsSuccessStatusCode)
                {
                    responseString = await response.Content.ReadAsStringAsync();

                    // The whole body is parsed as one GetWoundAssessmentImageResponse; an empty
                    // body gives null, which is passed on to OKCommand.
                    getWoundAssessmentImagesResponses = JsonConvert.DeserializeObject<GetWoundAssessmentImageResponse>(responseString);
                }
                else
                {
                    string error = response.Content.ReadAsStringAsync().Result;
                }

                content.Dispose();

                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(getWoundAssessmentImagesResponses);
                }
                else if (response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);
                }
            }
            catch (Exception e)
            {
                getWoundAssessmentImagesResponses = null;
                ExceptionCommand.Execute(e.Message);
            }

            // The result is always true, whether the call succeeded, failed or threw.
            return true;
        }



        public async Task<bool> GetWoundAssessmentImageList(Dictionary<string, string> keyValues, Command<GetWoundAssessmentImageResponse> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            GetWoundAssessmentImageResponse getWoundAssessmentImagesResponses = null;
            try
            {
                HttpResponseMessage response = new HttpResponseMessage();
                string responseString = string.Empty;

                // The request is built exactly like the one in GetWoundAssessmentImages; only the
                // verb appended to the image base URL differs.
                string url = WSHelperHelper.GetWoundImagesBaseUrl() + WSHelperHelper.Verbs.GET_WOUND_ASSESSMENT_IMAGE_LIST;

                string formBoundary = "----WebKitFormBoundary7MA4YWxkTrZu0gW";
                MultipartFormDataContent content = new MultipartFormDataContent(formBoundary);
                string boundary = "multipart/form-data; boundary=" + formBoundary;
                content.Headers.Remove("Content-Type");
                content.Headers.TryAddWithoutValidation("Content-Type", boundary);

                List<KeyValuePair<string, string>> keyValuePairs = new List<KeyValuePair<string, string>>();

                foreach (KeyValuePair<string, string> keyValue in keyValues)
                    keyValuePairs.Add(new KeyValuePair<string, string>(keyValue.Key, keyValue.Value));


                StringContent stringContent = null;
                foreach (var keyValuePair in keyValuePairs)
                {
                    stringContent = new StringContent(keyValuePair.Value == null ? "" : keyValuePair.Value, System.Text.Encoding.UTF8);
                    stringContent.Headers.Remove("Content-Type");

                    content.Add(stringContent, keyValuePair.Key);
                    content.Headers.Remove("boundary");
                }

                response = await WSClient.Client.PostAsync(url, content);

                if (response.IsSuccessStatusCode)
                {
                    responseString = await response.Content.ReadAsStringAsync();

                    // Parsed into the same response type as the single-image call.
                    getWoundAssessmentImagesResponses = JsonConvert.DeserializeObject<GetWoundAssessmentImageResponse>(responseString);
                }
                else
                {
                    string error = response.Content.ReadAsStringAsync().Result;
                }

                content.Dispose();

                if (response.IsSuccessStatusCode)
                {
                    OKCommand.Execute(getWoundAssessmentImagesResponses);
                }
                else if (response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);
                }
            }
            catch (Exception e)
            {
                getWoundAssessmentImagesResponses = null;
                ExceptionCommand.Execute(e.Message);
            }

            // Also returns true on every path; the outcome reaches callers only through the
            // commands.
            return true;
        }

        #region Lockout
        public async Task<HttpResponseMessage> FindPatientLockout(string sessionId, string requestType, Command OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            List<LockoutResponse> LockoutResponse = new List<LockoutResponse>();
            // Created up front, so the catch block and the return never see null. If SendAsync
            // throws, this placeholder, whose status defaults to 200 OK, is what
            // ConnectionErrorCommand and the caller receive.
            var response = new HttpResponseMessage();
            try
            {
                var responseString = string.Empty;
                // Three form fields are sent: the session id under "key", a fixed FeatureID, and
                // the caller's request type.
                var keyValues = new List<KeyValuePair<string, string>>
                {
                   new KeyValuePair<string, string>("key", sessionId),
                   new KeyValuePair<string, string>("FeatureID", "1" ),
                   new KeyValuePair<string, string>("RequestType", requestType)
                };

                // The body is URL-encoded, for example key=abc&FeatureID=1&RequestType=Check.
                var content = new FormUrlEncodedContent(keyValues);
                string url = string.Format("{0}{1}", WSHelperHelper.GetServiceUrl(), WSHelperHelper.Verbs.FIND_PATIENT_LOCKOUT);
                var msg = new HttpRequestMessage(HttpMethod.Post, url);
                msg.Content = content;
                response = await WSClient.Client.SendAsync(msg, HttpCompletionOption.ResponseContentRead);

                if (response.IsSuccessStatusCode)
                {
                    responseString = response.Content.ReadAsStringAsync().Result;
                    // The body is parsed as a JSON array of LockoutResponse entries.
                    LockoutResponse = JsonConvert.DeserializeObject<List<LockoutResponse>>(responseString);
                }

                content.Dispose();

                if (response.IsSuccessStatusCode)
                {
                    // OKCommand is untyped here, so the list is passed as a plain object
                    // parameter.
                    OKCommand.Execute(LockoutResponse);
                }
                else if (response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    // On a 500, ErrorCommand receives this ProviderServices instance instead of a
                    // message string.
                    ErrorCommand.Execute(this);
                    LockoutResponse = null;
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);
                }
            }
            catch (Exception e)
            {
                if (response != null)
                {
                    ConnectionErrorCommand.Execute(response);
                }
                else
                {
                    ExceptionCommand.Execute(e.Message);
                }
                LockoutResponse = null;
            }

            // Callers get the HTTP response itself; the parsed list is available only through
            // OKCommand.
            return response;
        }
        #endregion

        #region SMSTermsServices

        public async Task<bool> GetSMSTermsConditions(string ItemId, Command<SiteCoreSMSTermsResponse> OKCommand, Command ErrorCommand, Command<HttpResponseMessage> ConnectionErrorCommand, Command<string> ExceptionCommand)
        {
            SiteCoreSMSTermsResponse phonenumbers = null;
            try
            {
                var response = new HttpResponseMessage();
                var responseString = string.Empty;

                // ItemId is appended directly after the verb, so "abc" requests "…/abc" with no
                // encoding or separator added.
                string url = WSHelperHelper.GetAPIProviderServiceBaseUrl() + WSHelperHelper.Verbs.SITECORE_CONTENT + ItemId;
                
                response = await WSClient.Client.GetAsync(new Uri(url), HttpCompletionOption.ResponseContentRead);

                if (response.IsSuccessStatusCode)
                {
                    responseString = await response.Content.ReadAsStringAsync();

                    if (responseString.Equals("{}") && responseString.Contains("Message") && responseString.Contains("Session"))
                    {
                        phonenumbers = null;
                    }
                    else
                    {
                        // The body is a JSON string literal whose text is itself JSON. The first
                        // pass unwraps it (for example "\"{\\\"a\\\":1}\"" becomes {"a":1}), and
                        // the second pass parses that text into the response object.
                        string ss = JsonConvert.DeserializeObject<string>(responseString);
                        phonenumbers = JsonConvert.DeserializeObject<SiteCoreSMSTermsResponse>(ss);
                    }

                    // Unlike the other methods, OKCommand runs inside the success branch, after
                    // parsing.
                    OKCommand.Execute(phonenumbers);
                }
                else if (response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    ErrorCommand.Execute("Internal Server Error! Please try again later.");
                }
                else
                {
                    ConnectionErrorCommand.Execute(response);
                }
            }
            catch (Exception e)
            {
                // Exceptions here go to ErrorCommand with the message and stack trace, not to
                // ExceptionCommand.
                string message = e.Message + "\n" + e.StackTrace;
                ErrorCommand.Execute(message);
            }

            // Returns true on every path.
            return true;
        }

        #endregion
    }
}
