// Runs the API stand-in alone: dotnet run --project stubs/PrivezoApi [--urls http://127.0.0.1:5080]
var url = args.SkipWhile(a => a != "--urls").Skip(1).FirstOrDefault() ?? "http://127.0.0.1:5080";
PrivezoApi.PrivezoApiServer.Create(url, args).Run();
