#region Using Directives
using System.Threading.Tasks;
using System.ServiceModel;

using brimelio.FiscalPOS.Model.Request;
#endregion

namespace brimelio.FiscalPOS.Model.Contract
{
    /// <summary>
    /// Main service contract. The command is selected by DriverCommandType, and its arguments
    /// travel as a single string.
    /// </summary>
    [ServiceContract]
    public interface IDriver
    {
        #region Methods

        /// <summary>
        /// Driver command execute.
        /// </summary>
        [OperationContract(Name = "CommandExec")]
        ResponseBase CommandExec(DriverCommandType commandType, string arg);

        /// <summary>
        /// Driver command execute - Async response.
        /// </summary>
        [OperationContract(Name = "CommandExecAsync")]
        Task<ResponseBase> CommandExecAsync(DriverCommandType commandType, string arg);

        /// <summary>
        /// Driver get version.
        /// </summary>
        [OperationContract(Name = "DriverVersion")]
        string DriverVersion();
        #endregion
    }
}
