/*
 * A video-ad button that adds nothing to the shared base behaviour.
 */
using UnityEngine;

public class VideoButtonSolo : VideoButtonBase {

}
