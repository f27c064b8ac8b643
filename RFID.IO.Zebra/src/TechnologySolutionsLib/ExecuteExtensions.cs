/*
 * Helpers over IAsciiCommander. Execute runs a command to completion with its own responder and
 * returns it so its results can be read. ExecuteAsync does the same on a thread-pool thread, and
 * Transmit sends the command text without waiting for a response.
 */
using System.Threading.Tasks;
using TechnologySolutions.Rfid.AsciiProtocol;
using TechnologySolutions.Rfid.AsciiProtocol.Commands;

namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public static class ExecuteExtensions
    {
        public static TCommand Execute<TCommand>(this IAsciiCommander commander, TCommand command) 
            where TCommand : AsciiCommandBase
        {
            commander.ExecuteCommand(command, command.Responder);
            return command;
        }

        public static Task<TCommand> ExecuteAsync<TCommand>(this IAsciiCommander commander, TCommand command)
            where TCommand : AsciiCommandBase
        {
            return Task.Run(() => commander.Execute(command));
        }

        public static void Transmit(this IAsciiCommander commander, IAsciiCommand command)
        {
            // The commander must derive from AsciiCommandExecutorBase; otherwise the cast yields
            // null and Send throws.
            var asciiCommander = commander as AsciiCommandExecutorBase;
            asciiCommander.Send(command.CommandLine());
        }
    }
}
