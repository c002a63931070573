#region Using Directives
using System.ServiceModel;

using brimelio.FiscalPOS.Model.Request;
#endregion

namespace brimelio.FiscalPOS.Model.Contract
{
    // RequestClient interface
    [ServiceContract]
    public interface IClient
    {
        /// <summary>
        ///  Client command execute.
        /// </summary>
        [OperationContract]
        ResponseBase CommandExec(ClientCommandType commandType, string arg);
    }
}
