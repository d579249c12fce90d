/*
 * Common contract that lets Program run zipping or unzipping through one Process call.
 */
namespace zuzi {
    public interface IFileProcessor {
        void Process(string item);
    }
}
