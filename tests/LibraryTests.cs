/*
 * Calls two static library helpers directly, without booting the game:
 * WWWErrorHandler.ConvertError, and Utilities.ChangeLayersRecursively by layer name and by layer
 * number.
 */
using UnityEngine;
using _Platform;
using Xunit;

namespace Tests
{
    /// <summary>J19: the public library calls.</summary>
    public class LibraryTests
    {
        [Fact]
        public void ConvertErrorMapsKnownTransportErrorsAndPassesOthersThrough()
        {
            Assert.Equal("The server is not responding.\r\nPlease, retry again later.", WWWErrorHandler.ConvertError("Operation timed out after 0 milliseconds with 0 bytes"));
            Assert.Equal("Fail to connect to host.\r\nPlease, retry again later.", WWWErrorHandler.ConvertError("couldn't connect to host"));
            // A 500 response gets the same message as a failed connection, and a 404 gets its own.
            // Text that matches nothing is returned unchanged.
            Assert.Equal("Fail to connect to host.\r\nPlease, retry again later.", WWWErrorHandler.ConvertError("HTTP/1.1 500 Internal Server Error"));
            Assert.Equal("The server is not stable.\r\nPlease, retry again later.", WWWErrorHandler.ConvertError("HTTP/1.1 404 Not Found"));
            Assert.Equal("Unknown host", WWWErrorHandler.ConvertError("Unknown host"));
        }

        [Fact]
        public void ChangeLayersRecursivelySetsTheLayerOnTheWholeHierarchy()
        {
            EngineHost.Reset();
            var root = new GameObject("Root");
            var child = new GameObject("Child");
            child.transform.SetParent(root.transform, false);
            var grandChild = new GameObject("GrandChild");
            grandChild.transform.SetParent(child.transform, false);
            // The grandchild is inactive, so the checks below also show that inactive objects are
            // changed.
            grandChild.SetActive(false);

            Utilities.ChangeLayersRecursively(root.transform, "UI");
            Assert.Equal(new[] { 5, 5, 5 }, new[] { root.layer, child.layer, grandChild.layer });

            // Starting from the child changes only its subtree and leaves the root at layer 5, the
            // built-in UI layer.
            Utilities.ChangeLayersRecursively(child.transform, 4);
            Assert.Equal(new[] { 5, 4, 4 }, new[] { root.layer, child.layer, grandChild.layer });
        }
    }
}
