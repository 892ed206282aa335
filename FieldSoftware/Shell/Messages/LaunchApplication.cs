/*
 * Message object that holds a user id given when it is created.
 */
namespace CalvaVo.FieldSoftware.Shell.Messages {
    public class LaunchApplication {
        public LaunchApplication(string userId) {
            UserId = userId;
        }

        public string UserId {
            get;
            // The setter is private, so only the constructor assigns it.
            private set;
        }
    }
}
