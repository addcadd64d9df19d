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
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                if (words[0] == "quit") break;
                long uid;
                int roomId, score, count;
                MsgType type;
                if (words[0] == "invite" && words.Length == 4 && long.TryParse(words[1], out uid) && int.TryParse(words[2], out roomId))
                    server.Invite(uid, roomId, words[3]);
                else if (words[0] == "dan" && words.Length == 2 && int.TryParse(words[1], out score))
                    server.SetDanScore(score);
                else if (words[0] == "config")
                    server.UpdateConfig(words.Length > 1 ? words[1] : DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
                else if (words[0] == "msg" && words.Length == 3 && Enum.TryParse(words[1], out type) && int.TryParse(words[2], out count))
                    server.SetMsgCount(type, count);
                else if (words[0] == "apply" && words.Length == 2 && long.TryParse(words[1], out uid))
                    Console.WriteLine(server.ApplyFriend(uid) ? "applied" : "no such other player, or already applied or a friend");
                else if (words[0] == "say" && words.Length > 2 && long.TryParse(words[1], out uid))
                    Console.WriteLine(server.RoomMessage(uid, string.Join(" ", words, 2, words.Length - 2)) ? "said" : "no such player");
                else
                    Console.WriteLine(Usage);
            }
            server.Stop();
            return 0;
        }
    }
}
