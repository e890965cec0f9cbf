/*
 * Base for command processors; it creates a TCommand through its parameterless constructor and
 * exposes it as CommandValue.
 */
using System;

namespace DYMO.LabelAPI.Commands {
    internal abstract class BaseCommandProcessor<TCommand, TResult> where TCommand : BaseCommand where TResult : CommandResult {
        public TCommand CommandValue { get; protected set; }
        public BaseCommandProcessor() {
            CommandValue = Activator.CreateInstance<TCommand>();
        }

    }
}
