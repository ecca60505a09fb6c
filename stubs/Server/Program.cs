// Stand-in for the app's backend web services, started on its own: it listens on 127.0.0.1 at
// BELROREL_SERVER_PORT (5080 when unset), or where --urls says.
await belroRel.Server.BackendServer.RunAsync(args);
