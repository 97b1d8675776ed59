// Stand-in for the Kactus application server (the service behind IKNmContiWCF): no database, mail,
// RMT or licence logic; it answers from what each call brings. Run with Mono:
//   mono KNmContiWCFServer.exe PORT [PROVIDER ...]
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Xml;
using KNmContiBD.ServiceReference;

namespace KNmContiWCFServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KNmContiWCF : IKNmContiWCF
    {
        internal static string Providers;
        bool logged;

        static string Text(object value)
        {
            object[] items = value as object[];
            if (items != null)
                return "[" + string.Join(", ", Array.ConvertAll(items, Text)) + "]";
            if (value is string)
                return "\"" + value + "\"";
            return value == null ? "null" : value.ToString();
        }

        void Call(string operation, params object[] args)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", Array.ConvertAll(args, Text)) + ")");
            if (!logged)
                throw new FaultException("La sesión no ha hecho ProgramLogin");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin(" + Text(pDataIN) + ")");
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pDataOUT = new object[0];
                pStError = "Usuario vacío";
                return 1;
            }
            logged = true;
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int ValidarLicencia(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Call("ValidarLicencia", (object)pDataIn);
            pDataOut = new object[0];
            pStError = "Licencia no válida";
            return 1;
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            return Providers;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Count;
            return new object[] { ProviderName, Count, Options, CommandText, Params, OwnerData };
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, Data);
            return new object[] { ProviderName, Data };
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName, OwnerData);
            return new object[] { ProviderName, OwnerData };
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return new object[] { ProviderName, Row, RequestType, OwnerData };
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return 0;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", (object)pDataIN);
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", (object)pDataIN);
        }

        int Echo(string operation, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Call(operation, (object)pDataIn);
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Echo("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int Procedimientos(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Echo("Procedimientos", pDataIn, out pDataOut, out pStError);
        }

        public int NotificarMail(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Echo("NotificarMail", pDataIn, out pDataOut, out pStError);
        }

        public int IntegAthenea(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Echo("IntegAthenea", pDataIn, out pDataOut, out pStError);
        }
    }

    // Mono ignores [ServiceKnownType] on synchronous operations: object[] is made a known type here.
    class KnownArraysBehavior : DataContractSerializerOperationBehavior
    {
        public KnownArraysBehavior(OperationDescription operation) : base(operation) { }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return new DataContractSerializer(type, name, ns, new List<Type>(knownTypes) { typeof(object[]) });
        }
    }

    // Mono's fault replies carry no RelatesTo header: it is set from the request's MessageId.
    class RelatesToBehavior : IEndpointBehavior, IDispatchMessageInspector
    {
        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            return request.Headers.MessageId;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            if (reply.Headers.RelatesTo == null)
                reply.Headers.RelatesTo = (UniqueId)correlationState;
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime) { }
        public void Validate(ServiceEndpoint endpoint) { }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            KNmContiWCF.Providers = string.Join(",", args, 1, args.Length - 1);
            ServiceHost host = new ServiceHost(typeof(KNmContiWCF));
            ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(IKNmContiWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + args[0] + "/KNmContiWCF");
            endpoint.Behaviors.Add(new RelatesToBehavior());
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownArraysBehavior(operation));
            }
            // Mono passes a FaultException's own message only with this on.
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            Console.WriteLine("listening");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
