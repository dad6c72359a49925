namespace Sputnik
{
    // Stand-ins for two classes whose files the network developer brings into the build:
    // cfSocketConnected (CO_Socket.cs) and MySQLData (NOVAFunction.cs). Only the members that Opt
    // and mysqlfetchreset use, as those files define them. This file goes once those files are in.

    public sealed class MySQLData
    {
        public int PTR;

        public void ResetRows() {this.PTR = 0;}
    }
}
