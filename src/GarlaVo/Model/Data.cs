/*
 * Field containers on BaseModel: Data holds session, command, image, user and token strings, plus
 * a Params that carries CandidatesNum as text.
 */
namespace GarlaVo.Model
{
    public class Data : BaseModel
    {
        public string SessionId;
        public string Cmd;

        public string ImageURI;
        public string UserName;

        public string Token;
        public string ImageData;
        public Params Params;
    }
    public class Params : BaseModel
    {
        public string CandidatesNum;
    }
}
