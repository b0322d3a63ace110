/*
 * Wraps three remote function calls made through APIUtil and turns their JSON replies into the
 * program's result models. Each method builds a Request from a function name and key read from
 * Settings plus a typed body, awaits the call, then reads fields from the returned JObject.
 * GetUserAccessStatus maps an accept/deny string to a status, GetProjectNumbers turns a result
 * array into Project objects, and PostEmail reads a result that is either a status word or a list
 * of project numbers. The class holds no state of its own; besides Settings it reads only
 * AuthHelper.TokenInvalidatedAsUnauthorised.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EmailArchive.Constants;
using EmailArchive.Helpers.Auth;
using EmailArchive.Models;
using EmailArchive.Models.Auth;
using EmailArchive.Models.Base;
using EmailArchive.Models.RequestBodies;
using EmailArchive.Properties;
using EmailArchive.Utils;
using Newtonsoft.Json.Linq;

namespace EmailArchive.Helpers
{
    public static class ArchiveHelper
    {
        #region Azure Function Methods

        public static async Task<UserAccessValidationResult> GetUserAccessStatus()
        {
            UserAccessValidationResult result = new UserAccessValidationResult();
            // The user-validation body has no fields.
            APIOperationResult apiResult = await APIUtil.GetRequestAsync(new Request
            {
                FunctionName = Settings.Default.GetValidUserAPIName!,
                APIKey = Settings.Default.GetValidUserAppKey!,
                Body = new GetValidUserRequestBody()
            });

            // A successful call whose response is not a JObject also falls through to the branches
            // below.
            if (apiResult.Success && apiResult.Response is JObject response)
            {
                // The match is exact and case-sensitive, so a missing key (null) or a value such
                // as "accept" maps to Error.
                string? isAccepted = response["isAccepted"]?.ToString();
                result.Status = isAccepted switch
                {
                    "Accept" => UserAccessValidationStatus.Valid,
                    "Deny" => UserAccessValidationStatus.Invalid,
                    _ => UserAccessValidationStatus.Error,
                };

                // Debug.WriteLine only writes in builds with DEBUG defined.
                System.Diagnostics.Debug.WriteLine(
                    $"[GetUserAccessStatus] API result: {isAccepted} → {result.Status}");
            }
            else if (AuthHelper.TokenInvalidatedAsUnauthorised)
            {
                // Reached only when the call failed or returned no JObject; an unauthorised token
                // takes precedence over the generic Error.
                result.Status = UserAccessValidationStatus.Unauthorised;
            }
            else
            {
                result.Status = UserAccessValidationStatus.Error;
            }
            return result;
        }

        public static async Task<OperationResult> GetProjectNumbers(
            string? projectNumberSubstring, int existingInputs)
        {
            // Result starts as an empty list, so callers get a list even when the call fails.
            OperationResult operationResult = new OperationResult();
            operationResult.Success = false;
            operationResult.Result = new List<Project>();

            // The ! only silences the nullable warning; a null substring is sent as null.
            APIOperationResult getProjectNumbersResult = await APIUtil.GetRequestAsync(new Request
            {
                FunctionName = Settings.Default.GetProjectNumberAPIName!,
                APIKey = Settings.Default.GetProjectNumberAppKey!,
                Body = new GetProjectNumberRequestBody
                {
                    ProjectNumber = projectNumberSubstring!,
                    ExistingInputs = existingInputs,
                }
            });

            if (getProjectNumbersResult.Success == true)
            {
                // A successful response must be a JObject; a missing or non-array "result" gives
                // null here and ends in an empty list.
                JArray? result =
                    (getProjectNumbersResult.Response as JObject)!["result"] as JArray;
                List<Project> projects = new List<Project>();

                if (result != null && result.Count > 0)
                {
                    foreach (JToken jToken in result)
                    {
                        // Each element needs both projectNumber and projectDescription, since
                        // ToString is called on each without a null check.
                        projects.Add(new Project
                        {
                            Number = jToken["projectNumber"]!.ToString(),
                            Description = jToken["projectDescription"]!.ToString()
                        });
                    }
                }

                // Success is true even with zero matches, so an empty list means nothing matched
                // rather than a failure.
                operationResult.Success = true;
                operationResult.Result = projects;
            }
            else
            {
                // On failure the API's own message is passed on and Result stays the empty list.
                operationResult.Message = getProjectNumbersResult.Message;
            }
            return operationResult;
        }

        public static async Task<OperationResult> PostEmail(List<Project> projects, string[] emails)
        {
            // Only the numbers are sent; descriptions are dropped.
            string[] projectNumbers = projects.Select(p => p.Number).ToArray();
            APIOperationResult postEmailResult = await APIUtil.PostRequestAsync(new Request
            {
                FunctionName = Settings.Default.PostEmailAPIName!,
                APIKey = Settings.Default.PostEmailAppKey!,
                Body = new PostEmailRequestBody()
                {
                    ProjectNumbers = projectNumbers,
                    Emails = emails
                }
            });

            if (postEmailResult.Success)
            {
                JObject data = (postEmailResult.Response as JObject)!;

                JToken result = data.GetValue("result")!;
                // "result" holds either a status word or an array of project numbers; "Invalid"
                // hands the server's "message" text to the caller.
                if (result.ToString() == "Invalid")
                {
                    JToken message = data.GetValue("message")!;
                    return new OperationResult
                    {
                        Message = message.ToString(),
                        Success = false
                    };
                }
                else if (result.ToString() == "Fail")
                {
                    // "Fail" uses a fixed message from ErrorMessages rather than any server text.
                    return new OperationResult
                    {
                        Message = ErrorMessages.ApiFailureMessage,
                        Success = false
                    };
                }

                // Any other value is read as a string array; for ["A1","B2"] the Message becomes
                // "A1, B2" with Success true.
                List<string> projectNumbersResult = result.ToObject<List<string>>()!;
                return new OperationResult
                {
                    Message = string.Join(", ", projectNumbersResult),
                    Success = true
                };
            }

            // Any unsuccessful call reports the fixed connection-error text, ignoring the API
            // result's own message.
            return new OperationResult
            {
                Message = ErrorMessages.ApiConnectionErrorMessage,
                Success = false
            };
        }
        #endregion
    }
}
