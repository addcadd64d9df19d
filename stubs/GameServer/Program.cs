// Stands in for the game's server: the console around GameServer.Server (dotnet run --project stubs/GameServer -- PORT).
using System;
using protocol.v2;

namespace GameServer
{
    public static class Program
    {
        const string Usage = "commands: invite FROMUID ROOMID CODE | dan NEWSCORE | config [VERSION] | msg TYPE COUNT | apply UID | say UID TEXT | quit";

        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 7301;
            var server = new Server(Server.DefaultDataFile) { Log = Console.WriteLine };
            server.Start(port);
            Console.WriteLine("game server on 127.0.0.1:" + server.Port + "; " + Usage);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                if (w[0] == "quit") break;
                long uid;
                int a, b;
                MsgType type;
                if (w[0] == "invite" && w.Length == 4 && long.TryParse(w[1], out uid) && int.TryParse(w[2], out a))
                    server.Invite(uid, a, w[3]);
                else if (w[0] == "dan" && w.Length == 2 && int.TryParse(w[1], out a))
                    server.SetDanScore(a);
                else if (w[0] == "config")
                    server.UpdateConfig(w.Length > 1 ? w[1] : DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                else if (w[0] == "msg" && w.Length == 3 && Enum.TryParse(w[1], out type) && int.TryParse(w[2], out b))
                    server.SetMsgCount(type, b);
                else if (w[0] == "apply" && w.Length == 2 && long.TryParse(w[1], out uid))
                    Console.WriteLine(server.ApplyFriend(uid) ? "applied" : "no such other player, or already applied or a friend");
                else if (w[0] == "say" && w.Length > 2 && long.TryParse(w[1], out uid))
                    Console.WriteLine(server.RoomMessage(uid, string.Join(" ", w, 2, w.Length - 2)) ? "said" : "no such player");
                else
                    Console.WriteLine(Usage);
            }
            server.Stop();
            return 0;
        }
    }
}
