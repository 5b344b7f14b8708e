// Stand-in for GALREVAN.Framework's configuration helpers.
using Microsoft.Extensions.Configuration;

namespace GALREVAN.Framework.Configuration
{
    public static class ConfigurationExtensions
    {
        /// <summary>
        /// The value at section:key converted to T; a missing or unparsable value gives default(T).
        /// </summary>
        public static T GetSetting<T>(this IConfiguration configuration, string section, string key)
        {
            try
            {
                return configuration.GetSection(section).GetValue<T>(key);
            }
            catch (InvalidOperationException)
            {
                return default;
            }
        }
    }
}
