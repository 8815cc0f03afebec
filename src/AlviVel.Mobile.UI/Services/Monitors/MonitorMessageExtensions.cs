/*
 * Turns monitor progress states into user-facing resource strings. One overload handles the Status
 * enum and the other handles the nested MonitorStatusMessage.Status enum. Each switch falls back
 * to the scanning text for any value it does not list, so new enum members show scanning until
 * they are mapped.
 */
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Monitor.Status;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Services.Monitors {
    public static class MonitorMessageExtensions {
        public static string GetMonitorStatusMessage(this Status status) {
            // Fetching shows the syncing text and FinishingUp shows the disconnecting text.
            return status switch {
                Status.Searching => MonitorResources.BluetoothStatusScanning,
                Status.Connecting => MonitorResources.BluetoothStatusConnecting,
                Status.Pairing => MonitorResources.BluetoothStatusPairing,
                Status.Fetching => MonitorResources.BluetoothStatusSyncing,
                Status.FinishingUp => MonitorResources.BluetoothStatusDisconnecting,
                _ => MonitorResources.BluetoothStatusScanning
            };
        }
        
        public static string GetMonitorStatusMessage(this MonitorStatusMessage.Status status) {
            // Most stages here have initial and established entries that map to present and past
            // texts, such as pairing and paired. ScanningFound shows the scanning text, while
            // ScanningFinished shows the found text. CalculateActivityInitial uses the fetch
            // page's points-calculating text rather than a Bluetooth one.
            return status switch {
                MonitorStatusMessage.Status.ScanningFound => MonitorResources.BluetoothStatusScanning,
                MonitorStatusMessage.Status.ScanningFinished => MonitorResources.BluetoothStatusFound,
                MonitorStatusMessage.Status.ConnectingInitial => MonitorResources.BluetoothStatusConnecting,
                MonitorStatusMessage.Status.ConnectingEstablished => MonitorResources.BluetoothStatusConnected,
                MonitorStatusMessage.Status.PairingInitial => MonitorResources.BluetoothStatusPairing,
                MonitorStatusMessage.Status.PairingEstablished => MonitorResources.BluetoothStatusPaired,
                MonitorStatusMessage.Status.SyncingInitial => MonitorResources.BluetoothStatusSyncing,
                MonitorStatusMessage.Status.SyncingEstablished => MonitorResources.BluetoothStatusSynced,
                MonitorStatusMessage.Status.PairingAgain => MonitorResources.BluetoothStatusRePairing,
                MonitorStatusMessage.Status.DisconnectingInitial => MonitorResources.BluetoothStatusDisconnecting,
                MonitorStatusMessage.Status.CalculateActivityInitial => MonitorResources.FetchPageCalculatingPoints,
                _ => MonitorResources.BluetoothStatusScanning,
            };
        }
    }
}
