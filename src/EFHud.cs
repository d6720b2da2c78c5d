/*
 * Draws an on-screen display every frame from an EFCore's state. The session summary panel and the
 * unlock banner draw whenever their timers are live. The progress bar, faction title, five-box
 * star meter, timer line and blinking event label draw only while the HUD is visible and the core
 * is enabled. Nothing is retained between calls, so Draw must run every frame. Rectangles use
 * normalized screen fractions for DRAW_RECT, while text uses a 1280x720 pixel space, so RightEdge
 * and StarsY are multiplied by 1280 and 720 before text is placed.
 */
using System;
using System.Drawing;

namespace EFS
{
    public sealed class EFHud
    {
        /// <summary>
        /// Hides only the in-session elements; the summary and unlock banner still appear when this
        /// is false.
        /// </summary>
        public bool Visible = true;
        /// <summary>
        /// Both are screen fractions. StarsY is the vertical centre of the star boxes, and the
        /// title, timer and event text are offset in pixels from it.
        /// </summary>
        public float RightEdge = 0.985f;
        public float StarsY = 0.225f;

        /// <summary>
        /// Normalized box size. The spacing exceeds the width by 0.005, which leaves that gap
        /// between neighbouring boxes.
        /// </summary>
        private const float StarW = 0.013f;
        private const float StarH = 0.023f;
        private const float StarSpacing = 0.018f;

        public void Draw(EFCore core)
        {
            if (core == null) return;
            // Drawing is skipped entirely while the game is paused, including the summary and
            // banner.
            if (GTA.Game.IsPaused) return;

            // These run before the Visible/Enabled check so they can still show after a session
            // ends or while the HUD is hidden.
            DrawSummary(core);
            DrawUnlockBanner(core);

            if (!Visible || !core.Enabled) return;

            DrawUnlockProgress(core);

            FactionConfig f = core.Faction;

            string title;
            // In a gang war the title names both factions, and the alliance decides which side
            // "you" joins. USvsB gives "YOU & A VS B", BvsUS gives "YOU & B VS A", and any other
            // value gives plain "A VS B".
            if (core.GangWar)
            {
                string you = Loc.T("HUD_YOU");
                if (core.Alliance == EFCore.EFAlliance.USvsB)
                    title = you + " & " + f.DisplayName + " VS " + core.FactionB.DisplayName;
                else if (core.Alliance == EFCore.EFAlliance.BvsUS)
                    title = you + " & " + core.FactionB.DisplayName + " VS " + f.DisplayName;
                else
                    title = f.DisplayName + " VS " + core.FactionB.DisplayName;
            }
            else
            {
                title = f.DisplayName;
            }
            // The title sits 31 pixels above the star row. With StarsY 0.225 that is 162 - 31 =
            // 131 pixels.
            new GTA.UI.TextElement(title,
                new PointF(RightEdge * 1280f, StarsY * 720f - 31f),
                0.42f, Color.FromArgb(230, 255, 255, 255), GTA.UI.Font.ChaletComprimeCologne,
                GTA.UI.Alignment.Right) { Outline = true }.Draw();

            int cur = core.CurrentStar;
            int kills = core.KillsToNextStar();
            bool searching = core.Searching;
            // Only the next box flashes, and only while one to three kills remain and fewer than
            // five stars are earned.
            bool anticipating = kills > 0 && kills <= 3 && cur < 5;
            // Cycles every 600 ms: on for the first 300 ms, off for the rest.
            bool flashOn = (GTA.Game.GameTime % 600) < 300;

            for (int i = 0; i < 5; i++)
            {
                // Box i is laid out right to left, so the fifth box's right edge touches
                // RightEdge. With the defaults, box 0 centres at 0.985 - 0.072 - 0.0065 = 0.9065.
                float sx = RightEdge - ((4 - i) * StarSpacing) - (StarW / 2f);
                bool filled = i < cur;
                int r, g, b, a;
                // Cases are checked in order. Earned boxes blink at alpha 235/40 while searching,
                // otherwise they are solid at 235. The next box pulses 200/45 when anticipating
                // and not searching. All others are faint white at alpha 55.
                if (filled && searching)
                {
                    r = f.HudR; g = f.HudG; b = f.HudB;
                    a = flashOn ? 235 : 40;
                }
                else if (filled)
                {
                    r = f.HudR; g = f.HudG; b = f.HudB; a = 235;
                }
                else if (i == cur && anticipating && !searching)
                {
                    r = f.HudR; g = f.HudG; b = f.HudB;
                    a = flashOn ? 200 : 45;
                }
                else
                {
                    r = 255; g = 255; b = 255; a = 55;
                }
                // DRAW_RECT takes the centre x and y, width, height, then RGBA.
                GTA.Native.Function.Call(GTA.Native.Hash.DRAW_RECT,
                    sx, StarsY, StarW, StarH, r, g, b, a);
            }

            string timerText = core.TimerText;
            // Only one suffix is added, by priority. Searching comes first, showing an escape
            // countdown when EscapeSecondsLeft is zero or more, else the searching label. Then the
            // locked label, then the remaining kill count.
            if (searching)
            {
                if (core.EscapeSecondsLeft >= 0)
                    timerText += "  " + Loc.T("HUD_ESCAPE") + " : " + core.EscapeSecondsLeft + "s";
                else
                    timerText += "  " + Loc.T("HUD_SEARCHING");
            }
            else if (core.LockStar)
                timerText += "  " + Loc.T("HUD_LOCKED");
            else if (kills > 0)
                timerText += "  (+" + kills + " " + Loc.T("WORD_KILLS") + ")";
            new GTA.UI.TextElement(timerText,
                new PointF(RightEdge * 1280f, StarsY * 720f + 16f),
                0.32f, Color.FromArgb(210, 255, 255, 255), GTA.UI.Font.ChaletLondon,
                GTA.UI.Alignment.Right) { Outline = true }.Draw();

            string eventText = null;
            Color eventColor = Color.White;
            // Any event not listed leaves eventText null, so no label is drawn.
            switch (core.CurrentEvent)
            {
                case EFCore.EFEvent.Wave:
                    eventText = Loc.T("EVT_WAVE");
                    eventColor = Color.FromArgb(255, 230, 60, 60);
                    break;
                case EFCore.EFEvent.Bounty:
                    eventText = Loc.T("EVT_BOUNTY");
                    eventColor = Color.FromArgb(255, 80, 220, 90);
                    break;
                case EFCore.EFEvent.Frenzy:
                    eventText = Loc.T("EVT_FRENZY");
                    eventColor = Color.FromArgb(255, 255, 150, 40);
                    break;
                case EFCore.EFEvent.Lull:
                    eventText = Loc.T("EVT_LULL");
                    eventColor = Color.FromArgb(255, 220, 210, 90);
                    break;
            }
            // The event label blinks on a 700 ms cycle and is visible for 480 ms of it.
            if (eventText != null && (GTA.Game.GameTime % 700) < 480)
                new GTA.UI.TextElement(eventText,
                    new PointF(RightEdge * 1280f, StarsY * 720f + 40f),
                    0.40f, eventColor, GTA.UI.Font.ChaletComprimeCologne,
                    GTA.UI.Alignment.Right) { Outline = true }.Draw();
        }

        /// <summary>
        /// Shows the last session's results until GameTime passes SummaryUntil. The panel is a
        /// centred translucent black box behind the text.
        /// </summary>
        private void DrawSummary(EFCore core)
        {
            if (core.LastSummary == null) return;
            if (GTA.Game.GameTime > core.SummaryUntil) return;

            EFCore.SessionSummary s = core.LastSummary;
            GTA.Native.Function.Call(GTA.Native.Hash.DRAW_RECT,
                0.5f, 0.42f, 0.36f, 0.34f, 0, 0, 0, 185);

            new GTA.UI.TextElement(Loc.T("SUM_TITLE"), new PointF(640f, 218f),
                0.62f, Color.FromArgb(255, 255, 255, 255), GTA.UI.Font.Pricedown,
                GTA.UI.Alignment.Center) { Outline = true }.Draw();
            new GTA.UI.TextElement(s.FactionName, new PointF(640f, 252f),
                0.42f, Color.FromArgb(230, 200, 200, 200), GTA.UI.Font.ChaletComprimeCologne,
                GTA.UI.Alignment.Center) { Outline = true }.Draw();

            // One bracket pair per star up to MaxStar. For example, MaxStar 3 gives "[#][#][#][ ][
            // ]".
            string stars = "";
            for (int i = 1; i <= 5; i++)
                stars += (i <= s.MaxStar) ? "[#]" : "[ ]";

            string[] rows = new string[]
            {
                Loc.T("SUM_TIME") + " : " + s.Time,
                Loc.T("SUM_KILLS") + " : " + s.Kills,
                Loc.T("SUM_VEH") + " : " + s.Vehicles,
                Loc.T("SUM_MAXSTAR") + " : " + stars,
                Loc.T("SUM_SCORE") + " : " + s.Score,
                Loc.T("SUM_MONEY") + " : $" + s.Money
            };
            // Rows start at 282 pixels and step 26 pixels. After six rows y is 438, so the record
            // line lands at 444.
            float y = 282f;
            for (int i = 0; i < rows.Length; i++)
            {
                new GTA.UI.TextElement(rows[i], new PointF(640f, y), 0.36f,
                    Color.FromArgb(235, 255, 255, 255), GTA.UI.Font.ChaletLondon,
                    GTA.UI.Alignment.Center) { Outline = true }.Draw();
                y += 26f;
            }
            if (s.NewRecord)
            {
                new GTA.UI.TextElement(Loc.T("SUM_RECORD"), new PointF(640f, y + 6f),
                    0.45f, Color.FromArgb(255, 255, 200, 0), GTA.UI.Font.ChaletComprimeCologne,
                    GTA.UI.Alignment.Center) { Outline = true }.Draw();
            }
        }

        private void DrawUnlockBanner(EFCore core)
        {
            // Drawn only while there is a message and its display time has not passed.
            if (string.IsNullOrEmpty(core.UnlockMsg)) return;
            if (GTA.Game.GameTime > core.UnlockMsgUntil) return;

            GTA.Native.Function.Call(GTA.Native.Hash.DRAW_RECT,
                0.5f, 0.18f, 0.44f, 0.085f, 0, 0, 0, 190);
            new GTA.UI.TextElement(Loc.T("UNLOCK_TITLE"), new PointF(640f, 110f),
                0.55f, Color.FromArgb(255, 255, 215, 0), GTA.UI.Font.Pricedown,
                GTA.UI.Alignment.Center) { Outline = true }.Draw();
            new GTA.UI.TextElement(core.UnlockMsg, new PointF(640f, 150f),
                0.45f, Color.FromArgb(255, 255, 255, 255), GTA.UI.Font.ChaletComprimeCologne,
                GTA.UI.Alignment.Center) { Outline = true }.Draw();
        }

        private void DrawUnlockProgress(EFCore core)
        {
            string name;
            bool goalReachedFive;
            int kProg, kNeed, tProg, tNeed;
            // When the core reports no next unlock, no progress bar is drawn.
            if (!core.GetNextUnlock(out name, out goalReachedFive, out kProg, out kNeed, out tProg, out tNeed))
                return;

            float ratio;
            string text;
            // Before five stars are reached the bar stays empty and only a prompt is shown.
            if (!goalReachedFive)
            {
                ratio = 0f;
                text = Loc.T("PROG_REACH5");
            }
            else
            {
                // Progress is whichever goal is closer, kills or time, and is clamped to 1. For
                // example, 6/20 kills (0.3) against 150000/300000 ms (0.5) gives 0.5. A zero
                // requirement counts as 0 rather than dividing by zero.
                float kr = kNeed > 0 ? (float)kProg / kNeed : 0f;
                float tr = tNeed > 0 ? (float)tProg / tNeed : 0f;
                ratio = Math.Max(kr, tr);
                if (ratio > 1f) ratio = 1f;
                // Milliseconds become m:ss. A tProg of 150000 gives "2:30". The target prints
                // whole minutes with ":00", so 300000 shows "5:00".
                int sec = tProg / 1000;
                int need = tNeed / 1000;
                text = kProg + "/" + kNeed + " " + Loc.T("WORD_KILLS") + "   " + Loc.T("PROG_OR") + "   " +
                       (sec / 60) + ":" + (sec % 60).ToString("00") + "/" + (need / 60) + ":00";
            }

            float cx = 0.5f, y = 0.95f, w = 0.26f, h = StarSpacing;
            // Three layers are drawn in order: a black border 0.003 wider on each side, a grey
            // track, then the gold fill on top.
            GTA.Native.Function.Call(GTA.Native.Hash.DRAW_RECT,
                cx, y, w + 0.006f, h + 0.006f, 0, 0, 0, 160);
            GTA.Native.Function.Call(GTA.Native.Hash.DRAW_RECT,
                cx, y, w, h, 70, 70, 70, 180);
            float barW = w * ratio;
            // The fill is left-anchored: its centre shifts by half its width so its left edge
            // stays at cx - w/2. At ratio 0.5, barW is 0.13 and the centre is 0.435.
            GTA.Native.Function.Call(GTA.Native.Hash.DRAW_RECT,
                cx - (w / 2f) + (barW / 2f), y, barW, h, 255, 215, 0, 220);
            // Text sits at 654 pixels, 30 pixels above the bar's centre at 0.95 × 720 = 684.
            new GTA.UI.TextElement(Loc.T("PROG_UNLOCK") + " " + name + " :  " + text,
                new PointF(640f, 654f), 0.30f, Color.FromArgb(230, 255, 255, 255),
                GTA.UI.Font.ChaletLondon, GTA.UI.Alignment.Center) { Outline = true }.Draw();
        }
    }
}
