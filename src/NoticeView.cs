/*
 * Draws the notice as a modal IMGUI window and places a transparent full-screen Image on the GUI
 * manager's front canvas while the notice is open. Show builds the text styles, the rune texture
 * and that blocker, clears the uGUI selection and sizes the panel. Draw must then run from OnGUI
 * each frame; its first pass measures the paragraphs and recomputes the panel height and scale,
 * and every pass draws through DrawPanel. Pressing the button calls the acknowledge callback.
 * Close destroys the blocker and the texture and restores the earlier selection, and Resize
 * recomputes placement for a new screen or UI scale.
 */
using System;
using Jotunn.Managers;
using Jotunn.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FehuServerNotice
{
    internal sealed class NoticeView
    {
        /// <summary>
        /// The negative depth makes this IMGUI layer draw above others; WindowId identifies the
        /// same modal window across frames.
        /// </summary>
        private const int ModalDepth=-10000,WindowId=145901101;
        private GameObject root,previousSelection;
        private RectTransform host;
        /// <summary>
        /// panelHeight stays at the design height until the first Draw measures the body.
        /// </summary>
        private float drawScale=1f,currentUiScale=1f,panelHeight=NoticeLayout.DesignHeight;
        private Rect screenPanel;
        private NoticeDocument content;
        /// <summary>
        /// Rects in panel design units, filled on the first Draw and reused afterwards.
        /// </summary>
        private Rect[] paragraphRects;
        private Rect continueRect;
        private GUIStyle titleStyle,bodyStyle,featureStyle,buttonStyle;
        private Texture2D runeImage;
        private Action acknowledge;
        /// <summary>
        /// focusPrimary asks for keyboard focus on the button at the next repaint; bodyMeasured
        /// ensures the measurement runs only once.
        /// </summary>
        private bool focusPrimary,bodyMeasured;
        /// <summary>
        /// Set by a left press that starts over the button and cleared on any mouse up, so the
        /// pressed look follows the real press.
        /// </summary>
        private bool buttonPressed;

        /// <summary>
        /// Returns false before Show and immediately after Close.
        /// </summary>
        internal bool Visible { get { return root!=null&&root.activeInHierarchy; } }

        internal void Show(Action acknowledge,string joinUrl,Action<string> openUrl,float uiScale,NoticeDocument content)
        {
            GUIManager gui=GUIManager.Instance; GameObject canvas=GUIManager.CustomGUIFront;
            // The exception is thrown before any field is assigned.
            if(canvas==null)throw new InvalidOperationException("Native GUI is not ready.");
            this.acknowledge=acknowledge; this.content=content;
            // Content is expected to have passed validation, so Paragraphs is a non-empty array.
            paragraphRects=new Rect[content.Paragraphs.Length];
            host=canvas.GetComponent<RectTransform>();
            root=new GameObject("FehuServerNoticePointerBlocker",typeof(RectTransform),typeof(Image));
            // The blocker is parented while inactive and only enabled at the end of Show.
            root.SetActive(false); root.transform.SetParent(canvas.transform,false);
            RectTransform rt=root.GetComponent<RectTransform>();
            // Stretched to the canvas edges so it covers the whole screen.
            rt.anchorMin=Vector2.zero; rt.anchorMax=Vector2.one; rt.offsetMin=Vector2.zero; rt.offsetMax=Vector2.zero;
            // The clear colour combined with cullTransparentMesh off keeps the invisible Image
            // from being culled, so it stays a raycast target that stops clicks reaching UI
            // underneath.
            root.GetComponent<Image>().color=Color.clear; root.GetComponent<Image>().canvasRenderer.cullTransparentMesh=false;
            Font faceFont=gui.AveriaSerif;
            titleStyle=TextStyle(faceFont,26,new Color(0.84f,0.68f,0.40f),TextAnchor.MiddleCenter);
            bodyStyle=TextStyle(faceFont,20,new Color(0.94f,0.91f,0.84f),TextAnchor.UpperLeft);
            featureStyle=TextStyle(faceFont,20,new Color(0.88f,0.77f,0.55f),TextAnchor.MiddleCenter);
            buttonStyle=TextStyle(gui.AveriaSerifBold,19,new Color(0.94f,0.82f,0.60f),TextAnchor.MiddleCenter);
            // Separate text colours for the hover, pressed and focused states of the button.
            buttonStyle.hover.textColor=new Color(1f,0.89f,0.66f); buttonStyle.active.textColor=new Color(0.86f,0.72f,0.46f); buttonStyle.focused.textColor=new Color(1f,0.89f,0.66f);
            runeImage=CreateRuneImage();
            // Remembers and clears the uGUI selection so keyboard input does not go to it while
            // the notice is open; Close restores it.
            previousSelection=EventSystem.current!=null?EventSystem.current.currentSelectedGameObject:null;
            if(EventSystem.current)EventSystem.current.SetSelectedGameObject(null);
            focusPrimary=true; bodyMeasured=false;
            // Moved to last sibling so the blocker sits above the canvas's other children.
            root.SetActive(true); root.transform.SetAsLastSibling(); Resize(uiScale);
        }

        internal void Resize(float uiScale)
        {
            currentUiScale=uiScale;
            if(host==null)return;
            Vector2 size=host.rect.size;
            // Converts canvas units to pixels; a 3840x2160 screen with a 1920x1080 canvas gives 2,
            // and Max(1, …) avoids division by zero.
            float baseScale=Mathf.Min(Screen.width/Mathf.Max(1,size.x),Screen.height/Mathf.Max(1,size.y));
            baseScale=Mathf.Max(0.01f,baseScale);
            // FitScale works in canvas units and the result is converted back to pixels; with
            // baseScale 2 and user scale 1, the width fit is 1880/940 = 2, capped at 1, so
            // drawScale is 2.
            drawScale=baseScale*NoticeLayout.FitScale(Screen.width/baseScale,Screen.height/baseScale,uiScale,panelHeight);
            float width=NoticeLayout.DesignWidth*drawScale,height=panelHeight*drawScale;
            // Centred horizontally, with its top at TopInset canvas units converted to pixels.
            screenPanel=new Rect((Screen.width-width)/2f,NoticeLayout.TopInset*baseScale,width,height);
        }

        internal void Draw()
        {
            if(!Visible)return;
            // Global GUI state is saved so the finally block restores it for other OnGUI code,
            // even if drawing throws.
            int oldDepth=GUI.depth;Matrix4x4 oldMatrix=GUI.matrix;Color oldColor=GUI.color;Color oldBackground=GUI.backgroundColor;Color oldContent=GUI.contentColor;bool oldEnabled=GUI.enabled;
            try{
                GUI.depth=ModalDepth;GUI.matrix=Matrix4x4.identity;GUI.enabled=true;GUI.backgroundColor=Color.white;GUI.contentColor=Color.white;
                // Measurement happens on the first Draw, inside OnGUI, and the resulting rects are
                // cached.
                if(!bodyMeasured){
                    float y=NoticeLayout.BodyTop;
                    for(int index=0;index<content.Paragraphs.Length;index++){
                        // Wraps at 876 units, which is 940 minus the 32-unit margin on each side,
                        // and rounds up to whole units.
                        float height=Mathf.Ceil((content.Paragraphs[index].IsFeature?featureStyle:bodyStyle).CalcHeight(new GUIContent(content.Paragraphs[index].Text),876f));
                        paragraphRects[index]=new Rect(32f,y,876f,height);y+=height+NoticeLayout.SpaceAfterParagraph(index);
                    }
                    // The body height includes the gap after the last paragraph.
                    float bodyHeight=y-NoticeLayout.BodyTop;
                    continueRect=new Rect((NoticeLayout.DesignWidth-NoticeLayout.ButtonWidth)/2f,NoticeLayout.ButtonTopForBody(bodyHeight),NoticeLayout.ButtonWidth,NoticeLayout.ButtonHeight);
                    // Resize reruns with the real panel height, which can reduce drawScale so the
                    // taller or shorter panel fits.
                    panelHeight=NoticeLayout.HeightForBody(bodyHeight);bodyMeasured=true;Resize(currentUiScale);
                }
                // Dims the whole screen with 67% black behind the panel.
                Solid(new Rect(0,0,Screen.width,Screen.height),new Color(0,0,0,0.67f));
                GUI.color=Color.white;
                // The matrix maps design units to pixels from the panel origin, so DrawPanel can
                // work in design coordinates.
                GUI.matrix=Matrix4x4.TRS(new Vector3(screenPanel.x,screenPanel.y,0),Quaternion.identity,new Vector3(drawScale,drawScale,1));
                // GUIStyle.none means DrawPanel paints the entire background itself.
                GUI.ModalWindow(WindowId,new Rect(0,0,NoticeLayout.DesignWidth,panelHeight),DrawPanel,GUIContent.none,GUIStyle.none);
                // Mouse and scroll events left after the window are consumed so other OnGUI code
                // does not react to them.
                Event current=Event.current; if(current.type==EventType.MouseDown||current.type==EventType.MouseUp||current.type==EventType.ScrollWheel)current.Use();
            } finally { GUI.depth=oldDepth;GUI.matrix=oldMatrix;GUI.color=oldColor;GUI.enabled=oldEnabled;GUI.backgroundColor=oldBackground;GUI.contentColor=oldContent; }
        }

        private void DrawPanel(int id)
        {
            Rect panel=new Rect(0,0,NoticeLayout.DesignWidth,panelHeight);
            Solid(panel,new Color(0.38f,0.29f,0.17f,1f));
            Solid(new Rect(2,2,panel.width-4,panel.height-4),new Color(0.075f,0.06f,0.04f,1f));
            GUI.Label(new Rect(30,14,panel.width-60,32),content.Title,titleStyle);
            // The rune is centred horizontally below the title.
            DrawFehuRune(new Rect((panel.width-24f)/2f,47,24,20));
            Solid(new Rect(32,NoticeLayout.TopInset,panel.width-64,1),new Color(0.6f,0.44f,0.22f,0.7f));
            for(int index=0;index<content.Paragraphs.Length;index++){
                NoticeParagraph paragraph=content.Paragraphs[index];
                // A feature paragraph gets a faint rule 7 units above it, spanning the middle 60%
                // of the panel.
                if(paragraph.IsFeature)Solid(new Rect(panel.width*0.2f,paragraphRects[index].y-7,panel.width*0.6f,1),new Color(0.53f,0.40f,0.22f,0.35f));
                GUI.Label(paragraphRects[index],paragraph.Text,paragraph.IsFeature?featureStyle:bodyStyle);
            }
            // acknowledge runs on the event where GUI.Button reports a click; the view does not
            // close itself.
            if(DrawButton(continueRect,content.ButtonText,"FehuServerNoticeContinue")){acknowledge();}
            // Focus is requested once, during a Repaint, after the button has been named.
            if(focusPrimary&&Event.current.type==EventType.Repaint){GUI.FocusControl("FehuServerNoticeContinue");focusPrimary=false;}
        }

        private bool DrawButton(Rect rect,string text,string controlName)
        {
            // Under the GUI matrix, the mouse position is already in design coordinates.
            bool over=rect.Contains(Event.current.mousePosition);
            if(Event.current.type==EventType.MouseDown&&Event.current.button==0&&over)buttonPressed=true;
            // rawType sees the mouse-up even after another control has used the event, so the
            // pressed state always clears.
            if(Event.current.rawType==EventType.MouseUp)buttonPressed=false;
            bool pressed=buttonPressed&&over;
            // A faint glow 2 units outside the button while the mouse hovers over it without
            // pressing.
            if(over&&!pressed)Solid(new Rect(rect.x-2,rect.y-2,rect.width+4,rect.height+4),new Color(0.65f,0.49f,0.27f,0.10f));
            Solid(rect,pressed?new Color(0.39f,0.29f,0.17f,1):over?new Color(0.62f,0.47f,0.27f,1):new Color(0.50f,0.38f,0.22f,1));
            Solid(new Rect(rect.x+2,rect.y+2,rect.width-4,rect.height-4),pressed?new Color(.11f,.085f,.05f,1):over?new Color(.23f,.18f,.11f,1):new Color(.15f,.12f,.075f,1));
            // SetNextControlName applies to the very next control; GUI.Button returns true when
            // the press is released over it.
            GUI.SetNextControlName(controlName);return GUI.Button(rect,text,buttonStyle);
        }

        private static GUIStyle TextStyle(Font font,int size,Color color,TextAnchor alignment)
        {
            // richText renders the bold tags, and wordWrap makes CalcHeight return wrapped
            // heights.
            return new GUIStyle{ font=font,fontSize=size,alignment=alignment,fontStyle=FontStyle.Normal,wordWrap=true,richText=true,padding=new RectOffset(0,0,0,0),normal={textColor=color} };
        }

        /// <summary>
        /// Tints the white texture with the given colour and restores GUI.color afterwards.
        /// </summary>
        private static void Solid(Rect rect,Color color){Color old=GUI.color;GUI.color=color;GUI.DrawTexture(rect,Texture2D.whiteTexture);GUI.color=old;}

        private void DrawFehuRune(Rect rect)
        {
            Color old=GUI.color;
            try{GUI.color=new Color(0.70f,0.54f,0.30f,1f);GUI.DrawTexture(rect,runeImage);}finally{GUI.color=old;}
        }

        /// <summary>
        /// Builds a 192x160 white alpha mask at 8 pixels per unit of a 24x20-unit drawing with
        /// three strokes: one vertical and two rising diagonals. Each stroke is 1.875 units thick
        /// and anti-aliased over about one pixel, and DrawFehuRune supplies the colour through
        /// GUI.color.
        /// </summary>
        private static Texture2D CreateRuneImage()
        {
            const int width=192,height=160,scale=8;
            Color32[] pixels=new Color32[width*height];
            for(int y=0;y<height;y++)for(int x=0;x<width;x++){
                // Samples each pixel centre; texture row 0 is the bottom, so drawing y runs from
                // 20 there to 0 at the top, matching GUI's downward y.
                Vector2 point=new Vector2((x+0.5f)/scale,20f-(y+0.5f)/scale);
                float distance=Mathf.Min(DistanceToStroke(point,new Vector2(6,1),new Vector2(6,19)),Mathf.Min(DistanceToStroke(point,new Vector2(6,7.5f),new Vector2(18,1)),DistanceToStroke(point,new Vector2(6,14.5f),new Vector2(18,8))));
                // Alpha is full inside half the stroke width and fades over one pixel; a distance
                // of exactly 0.9375 gives 0.5, so alpha 128.
                byte alpha=(byte)Mathf.RoundToInt(255*Mathf.Clamp01((1.875f/2f-distance)*scale+0.5f));
                pixels[y*width+x]=new Color32(255,255,255,alpha);
            }
            Texture2D image=new Texture2D(width,height,TextureFormat.RGBA32,false);image.name="FehuServerNoticeRune";image.filterMode=FilterMode.Bilinear;image.wrapMode=TextureWrapMode.Clamp;
            // Apply uploads the pixels and frees the CPU-side copy, so the texture is no longer
            // readable.
            image.SetPixels32(pixels);image.Apply(false,true);return image;
        }

        private static float DistanceToStroke(Vector2 point,Vector2 start,Vector2 end)
        {
            // Projects the point onto the segment, clamped to its ends, and returns the distance
            // to that closest point.
            Vector2 line=end-start;float time=Mathf.Clamp01(Vector2.Dot(point-start,line)/line.sqrMagnitude);
            return Vector2.Distance(point,start+time*line);
        }

        internal void Close()
        {
            // Clearing root makes Visible false at once, since Destroy is deferred to the end of
            // the frame.
            if(root!=null)UnityEngine.Object.Destroy(root);root=null;
            if(runeImage!=null)UnityEngine.Object.Destroy(runeImage);runeImage=null;
            // The earlier selection is restored only if it still exists and is active.
            if(EventSystem.current!=null&&previousSelection!=null&&previousSelection.activeInHierarchy)EventSystem.current.SetSelectedGameObject(previousSelection);
            previousSelection=null;
        }
    }
}
