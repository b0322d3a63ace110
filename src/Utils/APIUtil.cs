using EmailArchive.Models;
using EmailArchive.Models.Base;
using EmailArchive.Models.RequestBodies;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using EmailArchive.Helpers.Auth;
using EmailArchive.Properties;


namespace EmailArchive.Utils
{
    public static class APIUtil
    {
        /// <summary>
        /// Maps body types to the names switched on in BuildGetRequestParameters; a body type
        /// missing here throws KeyNotFoundException there, which GetRequestAsync reports as a
        /// failed result.
        /// </summary>
        static Dictionary<Type, string> typeDictionary = new Dictionary<Type, string>()
        {
            {typeof(GetValidUserRequestBody), "GetValidUserRequestBody"},
            {typeof(GetProjectNumberRequestBody), "GetProjectNumberRequestBody"}
        };

        public static async Task<APIOperationResult> GetRequestAsync(Request request)
        {
            var operationResult = new APIOperationResult();

            try
            {
                // Build the paramaters for the request from the body values.
                var parameters = BuildGetRequestParameters(request.Body);

                // Attach authorization headers/token via CreateHttpClientAsync
                using (var client = await CreateHttpClientAsync(request.APIKey))
                {
                    // Awaited, so the calling thread stays free while the response is on its way.
                    using (HttpResponseMessage response = await client.GetAsync($"{request.FunctionName}?{parameters}"))
                    {
                        using (HttpContent respContent = response.Content)
                        {
                            // Read response content and convert to JObject for easier parsing
                            string result = await respContent.ReadAsStringAsync();
                            // Any non-JSON body, such as an error page, throws here and surfaces
                            // through the catch as "Error encountered".
                            dynamic azureResponse = JObject.Parse(result);

                            // 🔹 Check if the response indicates unauthorized and clear token
                            if (CheckForUnauthorisedResponse(azureResponse, operationResult))
                                return operationResult;

                            // Handle the various response types - Data or Messages
                            operationResult.Response = azureResponse["response"];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every exception, including network and parse failures, becomes a failed result
                // instead of propagating to the caller.
                operationResult.Message = $"Error encountered: {e.Message}";
                operationResult.Success = false;
            }

            return operationResult;
        }

        public static async Task<APIOperationResult> PostRequestAsync(Request request)
        {
            var operationResult = new APIOperationResult();

            try
            {
                // Attach authorization headers/token via CreateHttpClientAsync
                using (var client = await CreateHttpClientAsync(request.APIKey))
                {
                    // Create the request contents.
                    var requestSettings = new JsonSerializerSettings { ContractResolver = new CamelCasePropertyNamesContractResolver() };
                    // Body properties are sent camel-cased, so ProjectNumber goes out as
                    // projectNumber.
                    var content = JsonConvert.SerializeObject(request.Body, requestSettings);
                    var stringcontent = new StringContent(content, Encoding.UTF8, "application/json");

                    //Send the Post request.
                    using (HttpResponseMessage response = await client.PostAsync(request.FunctionName, stringcontent))
                    {
                        using (HttpContent respContent = response.Content)
                        {
                            // Read response content and convert to JObject for easier parsing
                            string result = await respContent.ReadAsStringAsync();
                            dynamic azureResponse = JObject.Parse(result);

                            // 🔹 Check if the response indicates unauthorized and clear token
                            if (CheckForUnauthorisedResponse(azureResponse, operationResult))
                                return operationResult;

                            // Handle the various response types - Data or Messages
                            operationResult.Response = azureResponse["response"];
                        }
                    }
                }
            }
            catch (Exception e)
            {
                operationResult.Message = $"Error encountered: {e.Message}";
                operationResult.Success = false;
            }

            return operationResult;
        }

        public static async Task<VersionCheckResult> CheckMinimumVersionAsync()
        {
            try
            {
                // No functions key is passed, but the version header and any bearer token are
                // still attached.
                using (var client = await CreateHttpClientAsync(null))
                using (var response = await client.GetAsync("GetMinRequiredVersion"))
                {
                    var json = await response.Content.ReadAsStringAsync();
                    dynamic data = JObject.Parse(json);

                    var minVersion = Version.Parse((string)data.minVersion);
                    var currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
                    bool isCompatible = currentVersion >= minVersion;

                    return new VersionCheckResult(isCompatible, (string)data.message, (string)data.downloadUrl);
                }
            }
            catch (Exception ex)
            {
                // A network failure, bad JSON or an unparsable minVersion all fall through to a
                // compatible result, so a broken check never blocks the user.
                Debug.WriteLine("Version check failed: " + ex.Message);

                // default to compatible unless we *know* version is too old
                return new VersionCheckResult(true, null, null);
            }
        }


		#region Helpers

		// Central HTTP client creation with versioning and authentication
		private static async Task<HttpClient> CreateHttpClientAsync(string apiKey)
		{
			// A new client is built per call so headers, including a refreshed token, never carry
			// over between requests.
			var client = new HttpClient { BaseAddress = new Uri(Settings.Default.AzureFunctionsBaseURL) };

			// Always send functions key if provided
			if (!string.IsNullOrWhiteSpace(apiKey))
			{
				client.DefaultRequestHeaders.Add("x-functions-key", apiKey);
			}

			// Send add-in version on every request for validation
			var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			if (!string.IsNullOrWhiteSpace(version))
			{
				client.DefaultRequestHeaders.Add("x-addin-version", version);
			}

			// Attach OAuth Bearer if signed-in, valid or refresable
			var token = await AuthHelper.GetAccessTokenIfValidOrRefreshAsync();
			if (!string.IsNullOrWhiteSpace(token))
			{
				client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
			}

			return client;
		}

		/// <summary>
		/// The string starts with "&amp;", giving "Function?&amp;projectNumber=...", and the value
		/// is URL encoded.
		/// </summary>
		private static string BuildGetRequestParameters(Body body)
        {
            var sb = new StringBuilder();

            var type = typeDictionary[body.GetType()];

            switch (type)
            {
                case "GetValidUserRequestBody":
                    break;
                case "GetProjectNumberRequestBody":
                    var reqGetProjectNumber = (GetProjectNumberRequestBody)body;
                    sb.Append($"&projectNumber={Uri.EscapeDataString(reqGetProjectNumber.ProjectNumber)}");
                    // The limit grows with entries already input, for example a setting of 10 with
                    // 3 existing inputs asks for 13.
                    sb.Append($"&limit={Settings.Default.GetProjectNumberLimit + reqGetProjectNumber.ExistingInputs}");
                    break;
            }

            return sb.ToString();
        }

		/// <summary>
		/// Checks for unauthorised response from the API and clears tokens if found.
		/// </summary>
		/// <param name="apiResponse"> API Response (in JObject form) | Dynamic object.</param>
		/// <param name="result"> APIOperationResult to update with failure details.</param>
		/// <returns>True if unauthorised response is detected and handled.</returns>
		private static bool CheckForUnauthorisedResponse(dynamic apiResponse, APIOperationResult result)
		{
			try
			{
				var root = apiResponse as JObject;
				var inner = root?["response"] as JObject;

				string isAccepted = inner?["isAccepted"]?.ToString();
				string error = inner?["error"]?.ToString();

				// Match your backend response EXACTLY
				if (isAccepted == "Unauthorized" && error == "User verification failed.")
				{
					Debug.WriteLine("[APIUtil] Token cleared due to unauthorised response.");

					// Stored tokens are deleted and the flag is set so that later calls must sign
					// in again rather than reuse the rejected session.
					CredentialStore.DeleteTokens();
					AuthHelper.TokenInvalidatedAsUnauthorised = true;

					result.Success = false;
					result.Message = "Authentication failed. Your session may be invalid or expired.";
					return true;
				}
			}
			catch (Exception ex)
			{
				// A malformed response shape is logged and treated as not unauthorised, so the
				// normal path continues.
				Debug.WriteLine("[APIUtil] Failed to inspect unauthorised response: " + ex.Message);
			}

			return false;
		}
		#endregion
	}

}
