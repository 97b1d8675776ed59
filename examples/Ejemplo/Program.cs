// The COM client's part: dotnet run --project examples/Ejemplo -- HOST PORT USER
using System;
using KNmContiBD;
using Midas;

// Renders nested arrays as bracketed lists, e.g. { "a", new object[] { 1 } } gives "[a, [1]]";
// null stays null, which concatenation prints as nothing.
static string Text(object value) => value is object[] items ? "[" + string.Join(", ", Array.ConvertAll(items, Text)) + "]" : value?.ToString();

KNmConti conti = new KNmConti();
conti.Set_Appserver(args[0], args[1]);
int login = conti.ProgramLogin(new object[] { args[2] }, out object dataOut, out string error);
Console.WriteLine("ProgramLogin: " + login + " " + Text(dataOut) + " " + error);
// A nonzero result means the login was refused, and the later calls need a session that has logged
// in.
if (login != 0)
    return;
Console.WriteLine("BuscarFechaServidor: " + conti.BuscarFechaServidor());
conti.Generic(new object[] { "Ejemplo", 1 }, out object generic);
Console.WriteLine("Generic: " + Text(generic));
// DBNull.Value is accepted as Params and travels as an empty string.
object parameters = DBNull.Value, ownerData = "";
object records = ((IAppServer)conti).AS_GetRecords("Provider", 10, out int recsOut, 0, "SELECT 1", ref parameters, ref ownerData);
Console.WriteLine("AS_GetRecords: " + Text(records) + " RecsOut " + recsOut);
conti.Dispose();
