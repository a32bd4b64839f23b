// Runs the stand-in studio-directory server alone: dotnet run --project stubs/Backend -- --urls http://127.0.0.1:5080
using Microsoft.Extensions.Hosting;

Backend.StudioServer.Start(args).App.WaitForShutdown();
