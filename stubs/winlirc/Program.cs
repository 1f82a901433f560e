// Stand-in for the WinLIRC server, which drives an infrared transmitter: a device server that
// can't run here. Like it, this listens on 127.0.0.1:8765 and answers LIST and SEND_ONCE, here for
// the remotes defined in remotes.txt beside it (a remote a line: its name, then its button names),
// and prints on standard output each signal that it would send.
using System.Net;
using System.Net.Sockets;
using System.Text;

var remotes = new Dictionary<string, string[]>();
foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "remotes.txt")))
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length > 0)
    {
        remotes[words[0]] = words[1..];
    }
}

var listener = new TcpListener(IPAddress.Loopback, 8765);
listener.Start();
Console.WriteLine("WinLIRC stand-in: listening on 127.0.0.1:8765");
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    new Thread(() => Serve(client)) { IsBackground = true }.Start();
}

void Serve(TcpClient client)
{
    using (client)
    {
        NetworkStream stream = client.GetStream();
        var reader = new StreamReader(stream, Encoding.ASCII);
        string? request;
        while ((request = reader.ReadLine()) != null)
        {
            // The whole answer goes out in one write, as the program reads it with one receive.
            stream.Write(Encoding.ASCII.GetBytes(Answer(request.Trim())));
        }
    }
}

string Answer(string request)
{
    string[] words = request.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    string[]? data = null;
    string? error = null;

    if (words.Length == 1 && words[0] == "LIST")
    {
        data = remotes.Keys.ToArray();
    }
    else if (words.Length == 2 && words[0] == "LIST")
    {
        if (!remotes.TryGetValue(words[1], out data))
        {
            error = "unknown remote: " + words[1];
        }
    }
    else if (words.Length == 4 && words[0] == "SEND_ONCE")
    {
        if (!remotes.TryGetValue(words[1], out string[]? buttons))
        {
            error = "unknown remote: " + words[1];
        }
        else if (!buttons.Contains(words[2]))
        {
            error = "unknown button: " + words[2];
        }
        else if (!int.TryParse(words[3], out int repeats) || repeats < 0)
        {
            error = "bad repeat count: " + words[3];
        }
        else
        {
            Console.WriteLine("Signal: remote " + words[1] + ", button " + words[2] + ", repeats " + repeats);
        }
    }
    else
    {
        error = "bad request";
    }

    var answer = new StringBuilder("BEGIN\n" + request + "\n");
    if (error != null)
    {
        answer.Append("ERROR\nDATA\n1\n" + error + "\n");
    }
    else
    {
        answer.Append("SUCCESS\n");
        if (data != null)
        {
            answer.Append("DATA\n" + data.Length + "\n");
            foreach (string item in data)
            {
                answer.Append(item + "\n");
            }
        }
    }
    answer.Append("END\n");
    return answer.ToString();
}
