// Stand-in for the Kactus application server: hosts the IKEdParEvWCF contract on net.tcp under Mono,
// with a store of providers in memory and no database. Usage: mono KactusServer.exe PORT
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using KEdParEvBD.ServiceReference;

namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KEdParEvService : IKEdParEvWCF
    {
        private static readonly Dictionary<string, List<object>> providers = new Dictionary<string, List<object>>();

        private string user;

        private void Ingreso()
        {
            if (user == null)
                throw new FaultException("Sesion sin ingreso");
        }

        private List<object> Proveedor(string ProviderName)
        {
            Ingreso();
            List<object> rows;
            lock (providers)
            {
                if (!providers.TryGetValue(ProviderName, out rows))
                    throw new FaultException("Proveedor no existe: " + ProviderName);
            }
            return rows;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Ingreso();
            lock (providers)
            {
                if (!providers.ContainsKey(ProviderName))
                    providers[ProviderName] = new List<object>();
                providers[ProviderName].AddRange((object[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            List<object> rows = Proveedor(ProviderName);
            object[] records;
            lock (providers)
                records = (Count < 0 ? rows : rows.Take(Count)).ToArray();
            RecsOut = records.Length;
            return records;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Proveedor(ProviderName);
            return Data;
        }

        // The contract names no known type for this result, so the names come joined by commas.
        public object AS_GetProviderNames()
        {
            Ingreso();
            lock (providers)
                return string.Join(",", providers.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            List<object> rows = Proveedor(ProviderName);
            return new object[] { ProviderName, rows.Count };
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            List<object> rows = Proveedor(ProviderName);
            lock (providers)
                return rows[Convert.ToInt32(Row)];
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Proveedor(ProviderName);
            Console.WriteLine("AS_Execute " + ProviderName + " " + CommandText);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            string usuario = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            if (usuario == "")
            {
                pStError = "Usuario requerido";
                return 1;
            }
            user = usuario;
            pDataOUT = new object[] { user };
            Console.WriteLine("ProgramLogin " + user);
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Ingreso();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Ingreso();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Ingreso();
            Console.WriteLine("ActualizarSalidas " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Ingreso();
            pDataOUT = pArrPrograma.Select(codigo => (object)(codigo + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Ingreso();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Ingreso();
            Console.WriteLine("AsignaEmpresa " + pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Ingreso();
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int ExecRemoteFunction(string FunctionName, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Ingreso();
            pDataOut = new object[] { FunctionName }.Concat(pDataIn).ToArray();
            pStError = "";
            return 0;
        }
    }

    // Mono hands the [ServiceKnownType] types only to asynchronous operations: this passes object[] to every one.
    public class KnownTypesBehavior : DataContractSerializerOperationBehavior
    {
        public KnownTypesBehavior(OperationDescription operation) : base(operation)
        {
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return new DataContractSerializer(type, name, ns, knownTypes.Concat(new[] { typeof(object[]) }));
        }
    }

    // For a thrown FaultException Mono builds a fault with an empty code that it can't write, and sends nothing:
    // this builds the fault itself, answering the request it came from.
    public class FaultHandler : IErrorHandler
    {
        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            MessageFault messageFault = MessageFault.CreateFault(new FaultCode("Sender"), new FaultReason(error.Message));
            fault = Message.CreateMessage(version, messageFault, "http://www.w3.org/2005/08/addressing/soap/fault");
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string address = "net.tcp://127.0.0.1:" + args[0] + "/KEdParEv";
            ServiceHost host = new ServiceHost(typeof(KEdParEvService));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKEdParEvWCF), new NetTcpBinding(SecurityMode.None), address);
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesBehavior(operation));
            }
            host.Open();
            foreach (ChannelDispatcher dispatcher in host.ChannelDispatchers)
                dispatcher.ErrorHandlers.Add(new FaultHandler());
            Console.WriteLine("KactusServer escuchando en " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
