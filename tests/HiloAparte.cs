using System;
using System.Threading;

// Mono's ServiceHost leaves a transaction of its own as the ambient transaction of the thread that opens or closes it,
// and the MySQL connections later opened on that thread would join it: the tests open and close hosts on a thread apart.
static class HiloAparte
{
    public static void Ejecuta(Action accion)
    {
        Thread hilo = new Thread(() => accion());
        hilo.Start();
        // Join makes the call synchronous: the caller continues only once the action has finished.
        hilo.Join();
    }
}
