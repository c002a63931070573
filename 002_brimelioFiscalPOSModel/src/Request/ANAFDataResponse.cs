/*
 * The result of an ANAF data request: a no-data flag and named base64 contents.
 */
namespace brimelio.FiscalPOS.Model.Request {
    public class ANAFDataResponse {
		public bool NoData { get; set; }
        public ANAFBase64Data[] Base64Data { get; set; }
    }

    public class ANAFBase64Data {
        public string Name { get; set; }
        public string Content { get; set; }
    }
}
