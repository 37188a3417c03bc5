/*
 * Result groups image-level fields with a list of RecVehicle entries.
 */
using System.Collections.Generic;
using System.IO;

namespace GarlaVo.Model
{
    public class Result : BaseModel
    {
        public string NativeId;
        public string SessionId;
        public string Status;
        public string ReqTs;
        public string ReqpTs;
        public string ImageURI;
        public double ImageWidth;
        public double ImageHeight;
        public List<RecVehicle> RecVehicles;

        /// <summary>
        /// Gives each vehicle an id made of the NativeId file name without its extension plus its
        /// list index, so "a/img7.jpg" with two vehicles gives "img7_0" and "img7_1"; it does
        /// nothing when RecVehicles is null.
        /// </summary>
        public void TransforCarId()
        {
            if(RecVehicles!=null)
            {
                for (int i = 0; i < RecVehicles.Count; i++)
                {
                    string fileNameDir = System.IO.Path.GetFileNameWithoutExtension(this.NativeId);
                    this.RecVehicles[i].NativeId = fileNameDir + "_" + i;
                }
            }
        }
    }
}
