/*
 * Holds login, API address, network path and FTP settings as plain string properties, with JSON
 * conversion inherited from BaseModel.
 */
using Newtonsoft.Json;

namespace GarlaVo.Model
{
    public class Config : BaseModel
    {
        /// <summary>
        /// Newtonsoft.Json serializes the public properties, not these private fields, so the JSON
        /// keys are UserName, PassWord, API, NetworkPath, FTPUserName and FTPToken. Renaming a
        /// property changes the key expected when reading JSON back.
        /// </summary>
        private string username;

        private string password;

        private string api;

        private string networkPath;

        private string fTPUserName;

        private string fTPToken;

        public string UserName
        {
            get
            {
                return username;
            }

            set
            {
                username = value;
            }
        }

        public string PassWord
        {
            get
            {
                return password;
            }

            set
            {
                password = value;
            }
        }

        public string API
        {
            get
            {
                return api;
            }

            set
            {
                api = value;
            }
        }

        public string NetworkPath
        {
            get
            {
                return networkPath;
            }

            set
            {
                networkPath = value;
            }
        }

        public string FTPUserName
        {
            get
            {
                return fTPUserName;
            }

            set
            {
                fTPUserName = value;
            }
        }

        /// <summary>
        /// Like the other properties, it does no checking; null and empty values pass through
        /// unchanged.
        /// </summary>
        public string FTPToken
        {
            get
            {
                return fTPToken;
            }

            set
            {
                fTPToken = value;
            }
        }
    }
}
