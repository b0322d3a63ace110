namespace EmailArchive.Helpers
{
	using EmailArchive.Models;
	using EmailArchive.Models.Base;
	using EmailArchive.Utils;
	using Microsoft.Office.Interop.Outlook;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Threading.Tasks;

	public static class MailHelper
	{
		/// <summary>
		/// The running Outlook instance that hosts the add-in, shared by every method in this class.
		/// </summary>
		private static Application outlookApp => Globals.EmailArchiveAddIn.Application;

		private static string archiveCategoryName = "Archived";
		private static string archiveErrorMessage = "Error archiving email/s";
		private static string categorizeErrorMessage = "Error adding category";
		private static string deleteErrorMessage = "Error deleting email";

		public static string ExtractSubjectLine(ArchiveItem item)
		{
			return (item.Email as MailItem)?.Subject;
		}

		/// <summary>
		/// Returns one entry per item, in input order, with null for items that are not mail.
		/// </summary>
		public static string[] ExtractSubjectLines(List<ArchiveItem> items)
		{
			List<string> subjectLines = new List<string>();

			foreach (ArchiveItem item in items)
			{
				subjectLines.Add(ExtractSubjectLine(item));
			}

			return subjectLines.ToArray();
		}

		public static string ExtractSenderName(ArchiveItem item)
		{
			return (item.Email as MailItem)?.SenderName;
		}

		public static DateTime? ExtractReceivedTime(ArchiveItem item)
		{
			return (item.Email as MailItem)?.ReceivedTime;
		}

		/// <summary>
		/// Prepares the emails by validating and converting them into Base64 strings and making the API call
		/// </summary>
		/// <returns> <see cref="OperationResult"/> </returns>
		/// <param name="items"> <see cref="ArchiveItem"/> </param> 
		/// <param name="projects"> <see cref="Project"/> </param> 
		public static async Task<OperationResult> ArchiveMails(List<ArchiveItem> items, List<Project> projects)
		{
			OperationResult archiveResult = new OperationResult();
			OperationResult validateResult = new OperationResult();
			// Validation stops at the first item that is not a MailItem, and that failure is
			// returned. Nothing is encoded or posted unless every item passes.
			int index = 1;
			foreach (ArchiveItem item in items)
			{
				validateResult = ValidateMail(item.Email, index);
				index++;
				if (!validateResult.Success) break;
			}

			if (validateResult.Success)
			{
				List<string> emails = new List<string>();
				// Every item is saved and encoded before the single post, so the archive service
				// receives all selected mails in one call.
				foreach (ArchiveItem item in items)
				{
					try
					{
						string base64 = EncodeMailItem(item);
						emails.Add(base64);
					}
					catch (System.Exception)
					{
						DeleteTempFiles(items);
						archiveResult.Success = false;
						archiveResult.Message = archiveErrorMessage;
						return archiveResult;
					}
				}
				try
				{
					archiveResult = await ArchiveHelper.PostEmail(projects, emails.ToArray());
					return archiveResult;
				}
				catch (System.Exception)
				{
					archiveResult.Success = false;
					archiveResult.Message = archiveErrorMessage;
					return archiveResult;
				}
				finally
				{
					// The temp files are removed once the post returns, whether or not the service
					// reported success, and also when the post throws.
					DeleteTempFiles(items);
				}
			}
			else
			{
				return validateResult;
			}
		}

		/// <summary>
		/// Adds an 'Archived' segregrating flag to emails once they are successfully stored in archive.
		/// </summary>
		/// <returns> <see cref="OperationResult"/> </returns>
		/// <param name="items"> <see cref="ArchiveItem"/> </param> 
		public static OperationResult CategorizeMails(List<ArchiveItem> items)
		{
			OperationResult validateResult = new OperationResult();

			int index = 1;
			foreach (ArchiveItem item in items)
			{
				MailItem mailItem = (MailItem)item.Email;
				// The category must exist in the store's master list before items are tagged with
				// it, so it is created in dark green when missing.
				NameSpace outlookNameSpace = outlookApp.GetNamespace("MAPI");
				if (outlookNameSpace.Categories[archiveCategoryName] == null)
				{
					try
					{
						outlookNameSpace.Categories.Add(
							archiveCategoryName,
							OlCategoryColor.olCategoryColorDarkGreen,
							OlCategoryShortcutKey.olCategoryShortcutKeyNone);
					}
					catch (System.Exception)
					{
						validateResult.Success = false;
						validateResult.Message = categorizeErrorMessage;
						return validateResult;
					}
				}

				try
				{
					// Categories is a comma-separated string. The tag is appended only when
					// absent, so archiving the same mail again does not duplicate it.
					if (mailItem.Categories == null)
					{
						mailItem.Categories = archiveCategoryName;
					}
					else
					{
						if (!Array.Exists(mailItem.Categories.Split(','), category => category.Trim() == archiveCategoryName))
							mailItem.Categories = mailItem.Categories + "," + archiveCategoryName;
					}
					// Without Save the category change is not persisted to the mail.
					mailItem.Save();
					index++;
				}
				catch (System.Exception ex)
				{
					validateResult.Success = false;
					validateResult.Message = $"{item.Message}\nItem {index}  Archive category failed.  \n{ex.Message}";
					return validateResult;
				}
			}
			return validateResult;
		}

		/// <summary>
		/// Moves the emails into the Deleted folder.
		/// </summary>
		/// <returns> <see cref="OperationResult"/> </returns>
		/// <param name="items"> <see cref="ArchiveItem"/> </param> 
		public static OperationResult DeleteMails(List<ArchiveItem> items)
		{
			OperationResult result = new OperationResult();
			try
			{
				// A failure stops the loop, and items already deleted stay deleted.
				foreach (ArchiveItem item in items)
				{
					MailItem mailItem = (MailItem)item.Email;
					mailItem.Delete();
				}
			}
			catch (System.Exception)
			{
				result.Success = false;
				result.Message = deleteErrorMessage;
			}

			return result;
		}

		/// <summary>
		/// Handles archive and delete operation.
		/// </summary>
		/// <returns> <see cref="OperationResult"/> </returns>
		/// <param name="items"> <see cref="ArchiveItem"/> </param> 
		/// <param name="projects"> <see cref="Project"/> </param> 
		public static async Task<OperationResult> ArchiveAndDeleteItems(List<ArchiveItem> items, List<Project> projects)
		{
			// The steps run in the order archive, categorize, delete. Each step runs only if the
			// previous one succeeded, so a mail is deleted only after it was archived and tagged.
			OperationResult archiveResult = await ArchiveMails(items, projects);
			if (archiveResult.Success)
			{
				OperationResult categorizeResult = CategorizeMails(items);
				if (categorizeResult.Success)
				{
					OperationResult deleteResult = DeleteMails(items);
					return deleteResult;
				}
				else
				{
					return categorizeResult;
				}
			}
			else
			{
				return archiveResult;
			}
		}

		/// <summary>
		/// Handles archive and categorize operation.
		/// </summary>
		/// <returns> <see cref="OperationResult"/> </returns>
		/// <param name="items"> <see cref="ArchiveItem"/> </param> 
		/// <param name="projects"> <see cref="Project"/> </param> 
		public static async Task<OperationResult> ArchiveButKeepItems(List<ArchiveItem> items, List<Project> projects)
		{
			// Same as ArchiveAndDeleteItems, except the mails are kept after tagging.
			OperationResult archiveResult = await ArchiveMails(items, projects);
			if (archiveResult.Success)
			{
				OperationResult categorizeResult = CategorizeMails(items);
				return categorizeResult;
			}
			else
			{
				return archiveResult;
			}
		}

		private static OperationResult ValidateMail(object item, int index)
		{
			OperationResult validateResult = new OperationResult();
			if (item is MailItem)
			{
			}
			else
			{
				validateResult.Success = false;
				validateResult.Message = $"Item {index} is not an email, and have not been archived.";
			}

			return validateResult;
		}

		/// <summary>
		/// Gets the type of the Outlook Item.
		/// </summary>
		/// <returns> <see cref="string"/> </returns>
		/// <param name="input"> <see cref="object"/> </param> 
		public static string GetObjectType(object input)
		{
			if (input is MailItem)
			{
				return "email";
			}
			else if (input is MeetingItem || input is AppointmentItem)
			{
				return "calendar";
			}
			else if (input is ContactItem)
			{
				return "contact";
			}
			else
			{
				return "miscellaneous";
			}
		}

		private static string EncodeMailItem(ArchiveItem item)
		{
			MailItem mailItem = item.Email as MailItem;
			// A GUID file name keeps the temp files of different items from colliding.
			string tempFilePath = Path.GetTempPath() + Guid.NewGuid().ToString() + ".msg";
			mailItem.SaveAs(tempFilePath, OlSaveAsType.olMSGUnicode);
			string base64 = FileUtil.EncodeFileToBase64(tempFilePath);
			// The path is recorded so that DeleteTempFiles can remove the file later.
			item.TempFilePath = tempFilePath;
			item.Base64 = base64;
			return base64;
		}

		private static void DeleteTempFiles(List<ArchiveItem> items)
		{
			foreach (ArchiveItem item in items)
			{
				try
				{
					// File.Exists returns false for a null path, so items without a temp file only
					// log "File not found".
					if (File.Exists(item.TempFilePath))
					{
						File.Delete(item.TempFilePath);
						Console.WriteLine("File deleted.");
					}
					else
					{
						Console.WriteLine("File not found");
					}
				}
				catch (IOException e)
				{
					Console.WriteLine(e.Message);
				}
			}
		}
	}
}
