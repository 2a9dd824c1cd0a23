// Stand-in for the ZentaRa product: the result contracts that the host reads back from a validation.
namespace SoldeVex.ZentaRa.Product.Core.DataContract
{
    public class SolreraResult
    {
        public MessageResult message { get; set; }
        public bool success { get; set; }
    }

    public class MessageResult
    {
        public string code { get; set; }
        public string text { get; set; }
        public string type { get; set; }
        public string action { get; set; }
    }

    public class SolreraResultBisnisModel
    {
        public ResultType Result { get; set; }
        public string Message { get; set; }
    }

    public enum ResultType
    {
        True
    }
}
