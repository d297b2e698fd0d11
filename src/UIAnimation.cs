/*
 * Plays named move, scale and fade transitions on a UI object and its descendants, advanced frame
 * by frame from Update. Awake records the starting color of every Image and Text in the hierarchy.
 * Animate picks a clip, snaps the object to the clip's start pose and sets isPlaying. Update then
 * eases position, scale and alpha toward the clip's targets. Once position and scale land within
 * rounding, the recorded colors are put back, the position is optionally reset, and a clip named
 * "Close" deactivates the object. While a clip runs, the scene's EventSystem object is switched
 * off, and restoring colors switches it back on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIAnimation : MonoBehaviour {
    /// <summary>
    /// Optional target whose active state "Open" and "Close" toggle instead of this object's; its
    /// Image color is also recorded and its alpha animated.
    /// </summary>
    public Transform Root;
    public bool DisableBlur;
    /// <summary>
    /// When true, the object returns to the position it had when Animate was called, both when a
    /// clip ends and on Stop, so AnimateTo offsets leave no lasting move.
    /// </summary>
    public bool RestorePosition = true;
    /// <summary>
    /// Recorded colors keyed by transform. A transform can appear more than once, because children
    /// are recorded both from their parent's loop and from the recursive call, and Animate records
    /// again. Lookups take the first match, so the earliest recorded color wins.
    /// </summary>
    private List<ImageMemory> imageMemory = new List<ImageMemory>();
    public UIAnimationClip[] Clips;
    /// <summary>
    /// Null when idle; Update reads it only while isPlaying is true.
    /// </summary>
    private UIAnimationClip currentAnimation;
    private bool isPlaying;
    /// <summary>
    /// Found once in Awake; its GameObject is deactivated during animation so UI input is blocked.
    /// </summary>
    private EventSystem Events;

    [Serializable]
    public class UIAnimationClip {
        public string Name;
        public Vector3 AnimateFrom;
        public Vector3 AnimateTo;
        public Vector3 ScaleFrom;
        public Vector3 ScaleTo;
        public OpacityAnimationType OpacityAnimation;
        /// <summary>
        /// Multiplied by unscaled frame time and 30 to give the per-frame lerp fraction; Update has
        /// a worked value.
        /// </summary>
        public float Speed = 0.5f;

        [HideInInspector]
        public Vector3 startPosition;

        [HideInInspector]
        public Vector3 oldPosition;
    }

    /// <summary>
    /// ToInitial fades from transparent up to each element's recorded alpha; ToZero fades from the
    /// current alpha down to zero.
    /// </summary>
    public enum OpacityAnimationType {
        ToInitial,
        ToZero
    }

    [Serializable]
    public class ImageMemory {
        public Transform Object;
        public Color AnimateColor;

        public ImageMemory(Transform obj, Color color) {
            Object = obj;
            AnimateColor = color;
        }
    }

    private void Awake() {
        SaveImagesOpacity(transform);
        Events = FindObjectOfType<EventSystem>();
    }

    /// <summary>
    /// Aborts at once: colors and input come back, and scale is forced to one rather than to either
    /// clip scale. The active state is left unchanged. Does nothing when idle.
    /// </summary>
    public void Stop() {
        if (currentAnimation != null) {
            RestoreImagesOpacity(transform);

            if (RestorePosition)
                transform.position = currentAnimation.oldPosition;
            
            isPlaying = false;
            currentAnimation = null;
            transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Ignored while a clip is playing. Every clip's start and old positions are refreshed, not
    /// only the chosen clip's. An unknown name leaves currentAnimation null, so nothing starts.
    /// </summary>
    public void Animate(string animationName) {
        if (!isPlaying) {
            foreach (var iter in Clips) {
                iter.oldPosition = transform.position;
                iter.startPosition = transform.position + iter.AnimateFrom;
            }

            currentAnimation = Clips.Where((x) => x.Name == animationName).FirstOrDefault();
            
            if (currentAnimation != null) {
                if (currentAnimation.OpacityAnimation == OpacityAnimationType.ToInitial) {
                    SaveImagesOpacity(transform);
                    // Multiplying by alpha zero keeps RGB but makes every element transparent, so
                    // the fade in Update rises from nothing to the recorded alpha.
                    SetImagesOpacity(transform, 0);
                }

                // The object has to be active before it can show; when DisableBlur is set, its own
                // Image is re-enabled too.
                if (currentAnimation.Name == "Open") {
                    if (DisableBlur) {
                        if (GetComponent<Image>() != null) {
                            GetComponent<Image>().enabled = true;
                        }
                    }

                    if (Root != null)
                        Root.gameObject.SetActive(true);
                    else
                        gameObject.SetActive(true);
                }

                // When DisableBlur is set, the own Image is hidden right away, while deactivation
                // waits until Update sees the clip finish.
                if (currentAnimation.Name == "Close") {
                    if (DisableBlur) {
                        GetComponent<Image>().enabled = false;
                    }
                }

                transform.position = currentAnimation.startPosition;
                transform.localScale = currentAnimation.ScaleFrom;
                isPlaying = true;
            }
        }
    }

    public bool IsPlaying() {
        return isPlaying;
    }

    /// <summary>
    /// Each frame covers a fraction t = Speed × unscaledDeltaTime × 30 of the remaining gap. With
    /// Speed 0.5 at 60 fps, t = 0.5 × (1/60) × 30 = 0.25, so a quarter of the gap closes per frame.
    /// Unscaled time keeps it moving while Time.timeScale is zero.
    /// </summary>
    private void Update() {
        if (isPlaying) {
            Vector3 neededPosition = currentAnimation.oldPosition + currentAnimation.AnimateTo;
            transform.position = Vector3.Lerp(transform.position, neededPosition, currentAnimation.Speed * Time.unscaledDeltaTime * 30);

            if (transform.localScale != currentAnimation.ScaleTo)
                transform.localScale = Vector3.Lerp(transform.localScale, currentAnimation.ScaleTo, currentAnimation.Speed * Time.unscaledDeltaTime * 30f);

            AnimateImages(transform);

            // The check compares vector lengths rounded to one decimal, not the vectors
            // themselves. A length of 10.04 matches a target of 9.96, since both round to 10.0,
            // and any two points the same distance from the origin also match.
            if (Math.Round(transform.position.magnitude, 1) == Math.Round(neededPosition.magnitude, 1)) {
                if (Math.Round(transform.localScale.magnitude, 1) == Math.Round(currentAnimation.ScaleTo.magnitude, 1)) {
                    // Deactivating only after motion ends keeps the closing transition visible.
                    if (currentAnimation.Name == "Close") {
                        if (Root != null)
                            Root.gameObject.SetActive(false);
                        else
                            gameObject.SetActive(false);
                    }

                    if (DisableBlur) {
                        GetComponent<Image>().enabled = true;
                    }

                    // Snaps every element to its recorded color and reactivates the EventSystem
                    // object.
                    RestoreImagesOpacity(transform);

                    if (RestorePosition)
                        transform.position = currentAnimation.oldPosition;

                    isPlaying = false;
                    currentAnimation = null;
                }
            }
        }
    }

    /// <summary>
    /// Steps the alpha of root, of Root and of each child toward its target, then recurses into
    /// each child. Each descendant is therefore reached from its parent's loop and again as root of
    /// its own call. RGB is never changed. The EventSystem object is deactivated on every call.
    /// </summary>
    private void AnimateImages(Transform root) {

        Events.gameObject.SetActive(false);

        ImageMemory imageData = null;

        foreach (var iter in imageMemory) {
            if (iter.Object == root) {
                imageData = iter;
                break;
            }
        }
        
        if (imageData != null) {
            // Target alpha is the recorded alpha for ToInitial and 0 for ToZero.
            Color neededColor = Color.white;

            if (currentAnimation.OpacityAnimation == OpacityAnimationType.ToInitial) {        
                neededColor = imageData.AnimateColor;
            } else {
                neededColor = new Color(1, 1, 1, 0);
            }

            if (root.GetComponent<Image>() != null) {
                Color c = root.GetComponent<Image>().color;
                root.GetComponent<Image>().color = new Color(c.r, c.g, c.b, Mathf.Lerp(c.a, neededColor.a, currentAnimation.Speed * Time.unscaledDeltaTime * 30f));
            }

            if (root.GetComponent<Text>() != null) {
                Color c = root.GetComponent<Text>().color;
                root.GetComponent<Text>().color = new Color(c.r, c.g, c.b, Mathf.Lerp(c.a, neededColor.a, currentAnimation.Speed * Time.unscaledDeltaTime * 30f));
            }
        }

        if (Root != null && Root.GetComponent<Image>() != null) {
            foreach (var iter in imageMemory) {
                if (iter.Object == Root) {
                    imageData = iter;
                    break;
                }
            }

            if (imageData != null) {
                Color neededColor = Color.white;

                if (currentAnimation.OpacityAnimation == OpacityAnimationType.ToInitial) {
                    neededColor = imageData.AnimateColor;
                } else {
                    neededColor = new Color(1, 1, 1, 0);
                }

                Color c = Root.GetComponent<Image>().color;
                Root.GetComponent<Image>().color = new Color(c.r, c.g, c.b, Mathf.Lerp(c.a, neededColor.a, currentAnimation.Speed * Time.unscaledDeltaTime * 30f));
            }
        }

        // imageData is reset per child so one child's entry is not reused for the next.
        for (int i = 0; i < root.childCount; i++) {
            imageData = null;

            foreach (var iter in imageMemory) {
                if (iter.Object == root.GetChild(i)) {
                    imageData = iter;
                    break;
                }
            }

            if (imageData != null) {
                Color neededColor = Color.white;

                if (currentAnimation.OpacityAnimation == OpacityAnimationType.ToInitial) {
                    neededColor = imageData.AnimateColor;
                } else {
                    neededColor = new Color(1, 1, 1, 0);
                }

                if (root.GetChild(i).GetComponent<Image>() != null) {
                    Color c = root.GetChild(i).GetComponent<Image>().color;
                    root.GetChild(i).GetComponent<Image>().color = new Color(c.r, c.g, c.b, Mathf.Lerp(c.a, neededColor.a, currentAnimation.Speed * Time.unscaledDeltaTime * 30f));
                }

                if (root.GetChild(i).GetComponent<Text>() != null) {
                    Color c = root.GetChild(i).GetComponent<Text>().color;
                    root.GetChild(i).GetComponent<Text>().color = new Color(c.r, c.g, c.b, Mathf.Lerp(c.a, neededColor.a, currentAnimation.Speed * Time.unscaledDeltaTime * 30f));
                }
            }

            AnimateImages(root.GetChild(i));
        }
    }

    /// <summary>
    /// Rebuilds the color record from the current hierarchy; call it after adding or recoloring
    /// elements so later restores use the new colors.
    /// </summary>
    public void Refresh() {
        imageMemory.Clear();
        SaveImagesOpacity(transform);
    }

    /// <summary>
    /// Adds an entry only when the transform has none yet, so an existing recorded color is kept.
    /// </summary>
    public void AddImageMemory(Image img) {
        if (imageMemory.Where((x) => x.Object == img.transform).FirstOrDefault() == null) {
            imageMemory.Add(new ImageMemory(img.transform, img.color));
        }
    }

    /// <summary>
    /// Appends without checking for existing entries, and Root's Image is added again on every
    /// recursive call.
    /// </summary>
    private void SaveImagesOpacity(Transform root) {

        if (Root != null && Root.GetComponent<Image>() != null) {
            imageMemory.Add(new ImageMemory(Root, Root.GetComponent<Image>().color));
        }

        if (root.GetComponent<Image>() != null) {
            imageMemory.Add(new ImageMemory(root, root.GetComponent<Image>().color));
        }

        if (root.GetComponent<Text>() != null) {
            imageMemory.Add(new ImageMemory(root, root.GetComponent<Text>().color));
        }

        for (int i = 0; i < root.childCount; i++) {
            if (root.GetChild(i).GetComponent<Image>() != null) {
                imageMemory.Add(new ImageMemory(root.GetChild(i), root.GetChild(i).GetComponent<Image>().color));
            }

            if (root.GetChild(i).GetComponent<Text>() != null) {
                imageMemory.Add(new ImageMemory(root.GetChild(i), root.GetChild(i).GetComponent<Text>().color));
            }

            SaveImagesOpacity(root.GetChild(i));
        }
    }

    /// <summary>
    /// Each Image or Text under root needs a recorded entry, because the looked-up entry is used
    /// without a null check.
    /// </summary>
    private void RestoreImagesOpacity(Transform root) {
        Events.gameObject.SetActive(true);

        if (root.GetComponent<Image>() != null) {
            root.GetComponent<Image>().color = imageMemory.Where((x) => x.Object == root).FirstOrDefault().AnimateColor;
        }

        if (root.GetComponent<Text>() != null) {
            root.GetComponent<Text>().color = imageMemory.Where((x) => x.Object == root).FirstOrDefault().AnimateColor;
        }

        for (int i = 0; i < root.childCount; i++) {
            if (root.GetChild(i).GetComponent<Image>() != null) {
                root.GetChild(i).GetComponent<Image>().color = imageMemory.Where((x) => x.Object == root.GetChild(i)).FirstOrDefault().AnimateColor;
            }

            if (root.GetChild(i).GetComponent<Text>() != null) {
                root.GetChild(i).GetComponent<Text>().color = imageMemory.Where((x) => x.Object == root.GetChild(i)).FirstOrDefault().AnimateColor;
            }

            RestoreImagesOpacity(root.GetChild(i));
        }
    }

    /// <summary>
    /// Color multiplication is per channel, so recorded RGB stays and alpha becomes recorded alpha
    /// × opacity, for example 0.8 × 0 = 0.
    /// </summary>
    private void SetImagesOpacity(Transform root, float opacity) {
        if (root.GetComponent<Image>() != null) {
            root.GetComponent<Image>().color = imageMemory.Where((x) => x.Object == root).FirstOrDefault().AnimateColor * new Color(1, 1, 1, opacity);
        }

        if (root.GetComponent<Text>() != null) {
            root.GetComponent<Text>().color = imageMemory.Where((x) => x.Object == root).FirstOrDefault().AnimateColor * new Color(1, 1, 1, opacity);
        }

        for (int i = 0; i < root.childCount; i++) {
            if (root.GetChild(i).GetComponent<Image>() != null) {
                root.GetChild(i).GetComponent<Image>().color = imageMemory.Where((x) => x.Object == root.GetChild(i)).FirstOrDefault().AnimateColor * new Color(1, 1, 1, opacity);
            }

            if (root.GetChild(i).GetComponent<Text>() != null) {
                root.GetChild(i).GetComponent<Text>().color = imageMemory.Where((x) => x.Object == root.GetChild(i)).FirstOrDefault().AnimateColor * new Color(1, 1, 1, opacity);
            }

            SetImagesOpacity(root.GetChild(i), opacity);
        }
    }
}
