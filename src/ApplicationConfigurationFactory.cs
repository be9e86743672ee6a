/*
 * Loads and saves the ApplicationConfiguration as a binary-formatted file. Both operations first
 * resolve the file path from the ApplicationConfigurationFile app setting, throwing if that
 * setting is missing. Loading returns a default-constructed configuration when the file is absent
 * or can't be deserialized, logging the error, so callers always receive an instance. Saving
 * replaces the file through FileMode.Create and lets any exception reach the caller.
 */
using System;
using System.Configuration;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using log4net;  

namespace FeedExpress 
{
	public class ApplicationConfigurationFactory
	{
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private static string applicationConfigurationFilePath = null;
	
		public static ApplicationConfiguration loadConfiguration()
		{
			resolveConfigurationFilePath();

			IFormatter formatter = new BinaryFormatter();
			if (File.Exists(applicationConfigurationFilePath)) 
			{
				if(log.IsDebugEnabled) log.Debug("Loading Configuration from  " + applicationConfigurationFilePath);
				
				try 
				{ 
					using (Stream stream = new FileStream(applicationConfigurationFilePath, FileMode.Open))
					{
						return (ApplicationConfiguration)formatter.Deserialize(stream);
					}
				}
				catch (Exception ex)
				{
					log.Error("Failed to deserialize configuration", ex); 
					return new ApplicationConfiguration();
				}
			}
			else
			{
				if(log.IsDebugEnabled) log.Debug("No configuration file exists (" + applicationConfigurationFilePath + "), returning default configuration");
				return new ApplicationConfiguration();
			}
		}


		public static void saveConfiguration(ApplicationConfiguration configuration)
		{
			resolveConfigurationFilePath();
				
			IFormatter formatter = new BinaryFormatter();
			using (Stream stream = new FileStream(applicationConfigurationFilePath, FileMode.Create))
			{
				formatter.Serialize(stream, configuration);
			}
		}

		private static void resolveConfigurationFilePath() 
		{
			// The path is resolved once and cached for the process, so later changes to the
			// setting are ignored.
			if(applicationConfigurationFilePath == null) 
			{
				applicationConfigurationFilePath = ConfigurationSettings.AppSettings.Get("ApplicationConfigurationFile");
				if(applicationConfigurationFilePath == null) throw new Exception("No configuration file path specified");
			
				// The setting is treated as relative and joined by plain concatenation: a base
				// directory of C:\App\ and a value of config.bin give C:\App\config.bin.
				applicationConfigurationFilePath = AppDomain.CurrentDomain.BaseDirectory + applicationConfigurationFilePath;
				if(log.IsDebugEnabled) log.Debug("ApplicationConfigurationFilePath: " + applicationConfigurationFilePath);
			}
		}
	}
}
