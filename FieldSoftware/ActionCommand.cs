/*
 * Wraps a one-argument delegate and an argument fixed at construction into a command that makes
 * the call when Execute runs.
 */
using System;

namespace CalvaVo.FieldSoftware {

    public class ActionCommand<T> : ICommand {

        Action<T> action;
        T argument;

        public ActionCommand(Action<T> action, T argument) {
            this.action = action;
            this.argument = argument;
        }

        public String Name {
            get { return "Action Command: " + action; }
        }

        public void Execute() {
            this.action(this.argument);
        }
    }

}
