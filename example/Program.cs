// Does a COM client's part: creates KGnSdsad, connects, logs in, and makes two calls.
// Usage: KGnSdsadExample.exe address service user password [values...]
using System;
using System.Linq;
using KGnSdsadBD;

class Program
{
    static void Main(string[] args)
    {
        KGnSdsad server = new KGnSdsad();
        server.Set_Appserver(args[0], args[1]);
        object dataOut;
        string error;
        int login = server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
        object[] loginOut = dataOut as object[];
        Console.WriteLine("ProgramLogin: " + login + " " + (loginOut == null ? Convert.ToString(dataOut) : "{" + string.Join(",", loginOut) + "}") + " \"" + error + "\"");
        if (login == 0 && string.IsNullOrEmpty(error))
        {
            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            object values;
            int count = server.Generic(args.Skip(4).Cast<object>().ToArray(), out values);
            Console.WriteLine("Generic: " + count + " {" + string.Join(",", (object[])values) + "}");
        }
        server.Dispose();
    }
}
