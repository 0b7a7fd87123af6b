using System;
using System.Linq;
using SelbeRix.Utils;
using SelbeRix.Word;
using UnityEngine;
using CornerDetail = CellBgController3.CornerDetail;

namespace SelbeRix.Tests
{
    /// <summary>
    /// The letter board on the scene that the example builds, playing arcade level 2
    /// (FISH, BIRD, COW in rows 0, 1 and 2).
    /// </summary>
    public class LetterBoardTests : IDisposable
    {
        readonly BoardExample scene = BoardExample.BuildScene();
        readonly LevelData level;

        public LetterBoardTests()
        {
            GameApp.Mode = GameMode.Arcade;
            // Level 2 is the one the class summary describes. Every coordinate used below (0 to 3
            // on x, 0 to 2 on y) refers to its three words.
            level = scene.LoadLevel(2);
        }

        public void Dispose()
        {
            GameApp.Mode = GameMode.Arcade;
            // Destroying the controller's object with DestroyImmediate takes its hierarchy out at
            // once, so nothing from this board lingers in the engine's object lists when the next
            // test builds its own scene.
            UnityEngine.Object.DestroyImmediate(scene.gameController.gameObject);
        }

        CharButton At(int x, int y)
        {
            // First throws if no tile sits at (x, y), so a wrong coordinate fails the test loudly
            // rather than yielding null.
            return scene.buttons.First(b => b.real_coordinate.x == x && b.real_coordinate.y == y);
        }

        Color TextColor(CharButton b)
        {
            return b.content.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().color;
        }

        CellBgItem3 Item(int x, int y)
        {
            Transform layer = scene.background.bgLayer;
            // Walks the background layer's children and picks the piece whose info holds (x, y).
            // Single throws on none or on duplicates, so the test also checks that the layer has
            // exactly one piece per cell.
            return Enumerable.Range(0, layer.childCount).Select(i => layer.GetChild(i).GetComponent<CellBgItem3>()).Single(i => i.info.x == x && i.info.y == y);
        }

        [Fact]
        public void BackgroundHasOnePieceAPaddedCellWithItsNeighboursDetails()
        {
            scene.background.TestGenerateCharBg();
            Assert.Equal(25, scene.background.bgLayer.childCount);
            Assert.True(Item(2, 1).info.isFull);
            Assert.True(Item(2, 1).transform.Find("Full").gameObject.activeSelf);
            // The filled cell at x 2, y 1 sits 266 units right of the layer's origin on x and at 0
            // on y.
            Assert.Equal(new Vector3(266, 0, 0), Item(2, 1).transform.localPosition);

            CellBgItem3 inner = Item(1, 1);   // right and top-right full, top empty
            Assert.False(inner.transform.Find("Full").gameObject.activeSelf);
            // Each corner keeps flags for which neighbours of that corner are full. The comment
            // above names the neighbours behind cell (1, 1)'s top-right value.
            Assert.Equal(CornerDetail.HasLeft | CornerDetail.HasTopLeft, inner.info.topRight);
            Assert.Equal(CornerDetail.HasLeft, inner.info.btmRight);
            Assert.True(inner.info.hasRight);
            Assert.False(inner.info.hasTop);
            Assert.Equal(CornerDetail.HasTopLeft, Item(1, 0).info.topRight);
            Assert.Equal(CornerDetail.HasLeft | CornerDetail.HasTopLeft | CornerDetail.HasTop, Item(1, 2).info.topRight);
            Assert.True(Item(2, 0).info.hasTop);
            Assert.True(Item(2, 0).transform.Find("Top").gameObject.activeSelf);
            Assert.False(Item(2, 0).transform.Find("Btm").gameObject.activeSelf);
            Assert.Equal(CornerDetail.None, Item(0, 0).info.topRight);
            Assert.False(Item(0, 0).transform.Find("TopRight").gameObject.activeSelf);

            // After rebuilding from a one-row, two-cell map, the layer reports 12 children right
            // away, so the previous 25 pieces no longer count among its children once the call
            // returns.
            scene.background.GenerateByMapArr(new int[,] { { 1, 1 } });
            Assert.Equal(12, scene.background.bgLayer.childCount);
        }

        [Fact]
        public void TilesShowTheirLetterAndTheirWordsColour()
        {
            Assert.Equal("FISHBIRDCOW", string.Concat(scene.buttons.Select(b => b.character)));
            // The first letter of each word (F, B, C) carries that word's index 0, 1 or 2, and
            // every other letter gives -1.
            Assert.Equal(new[] { 0, -1, -1, -1, 1, -1, -1, -1, 2, -1, -1 }, scene.buttons.Select(b => b.ColorIndex));
            // Tile (0, 1) is B, the first letter of word 1, so its bottom sprite is the "First"
            // sprite numbered 1, and its hint image shares that same sprite object.
            Assert.Equal("charBottomFirst1", At(0, 1).bottomImage.sprite.name);
            Assert.Same(At(0, 1).bottomImage.sprite, At(0, 1).hintImage.sprite);
            Assert.Equal("charBottomNormal", At(1, 1).bottomImage.sprite.name);
            Assert.Equal(GameTween.Instance.CharacterButtonUnpressedColor, TextColor(At(1, 1)));
        }

        [Fact]
        public void PressCancelAndHintMoveStateAndTextColour()
        {
            CharButton b = At(0, 1), i = At(1, 1);
            // Cancelling a tile that was never pressed leaves it Free.
            b.OnCancelPress();
            Assert.Equal(CharButton.State.Free, b.state);

            // Pressing with the tile's own colour index shows the cover with that word's
            // first-letter sprite and switches the text to the pressed colour.
            b.OnEffectivePress(b.ColorIndex);
            Assert.Equal(CharButton.State.Pressed, b.state);
            Assert.Equal(GameTween.Instance.CharacterButtonPressedColor, TextColor(b));
            Assert.Equal("charBottomFirst1", b.coverImage.sprite.name);
            Assert.True(b.coverImage.gameObject.activeSelf);
            // After a quarter second the press tween has lifted the content to y 30. After
            // cancelling, 0.12 s is enough for it to drop back to 0.
            Engine.Run(0.25f);
            Assert.Equal(30f, b.content.transform.localPosition.y, 3);
            b.OnCancelPress();
            Assert.Equal(CharButton.State.Unpressed, b.state);
            Assert.Equal(GameTween.Instance.CharacterButtonUnpressedColor, TextColor(b));
            Engine.Run(0.12f);
            Assert.Equal(0f, b.content.transform.localPosition.y, 3);

            i.OnHinted();
            Assert.Equal(GameTween.Instance.CharacterButtonHintedColor, TextColor(i));
            // A press followed by a cancel on a hinted tile returns it to Hinted with the hinted
            // colour, not to Unpressed.
            i.OnEffectivePress();
            i.OnCancelPress();
            Assert.Equal(CharButton.State.Hinted, i.state);
            Assert.Equal(GameTween.Instance.CharacterButtonHintedColor, TextColor(i));
            // Passing true hides the hint image as well as restoring the unpressed colour.
            i.OnCancelHinted(true);
            Assert.False(i.hintImage.gameObject.activeSelf);
            Assert.Equal(GameTween.Instance.CharacterButtonUnpressedColor, TextColor(i));

            i.OnHinted();
            // The recycle reset clears the hint, so the same press-and-cancel sequence now ends in
            // Unpressed.
            i.IRecycledReset();
            i.OnEffectivePress();
            i.OnCancelPress();
            Assert.Equal(CharButton.State.Unpressed, i.state);
        }

        [Fact]
        public void ConnectArrowSitsBetweenTilesPointingAtThePressedOne()
        {
            CharButton f = At(0, 0), b = At(0, 1), i = At(1, 1);
            // From F directly above, B's arrow sits at world y 133, and at 90 degrees. From B
            // beside it, I's arrow is at 0 degrees, so the angle follows the direction between the
            // two tiles.
            b.ShowConnectFrom(f);
            Assert.True(b.connectArrow.gameObject.activeSelf);
            Assert.Equal(new Vector3(0, 133, 0), b.connectArrow.transform.position);
            Assert.Equal(90f, b.connectArrow.transform.eulerAngles.z, 3);
            i.ShowConnectFrom(b);
            Assert.Equal(0f, i.connectArrow.transform.eulerAngles.z, 3);
            // Cancelling the hint with false still hides the connect arrow.
            b.OnCancelHinted(false);
            Assert.False(b.connectArrow.gameObject.activeSelf);
        }

        [Fact]
        public void TweensEndWhereTheyShould()
        {
            CharButton f = At(0, 0), s = At(2, 0), h = At(3, 0);
            // While the eliminate tween runs, the tile can't be reused. After 0.6 s it is back to
            // Free and inactive.
            f.OnEliminateTween();
            Assert.False(f.CanReuse);
            s.OnShuffleDisappearTween();
            h.Shake();
            Engine.Run(0.6f);
            Assert.Equal(CharButton.State.Free, f.state);
            Assert.False(f.gameObject.activeSelf);
            Assert.Equal(Vector3.zero, s.transform.localScale);
            // The shake returns the content's rotation to 0 once it ends.
            Assert.Equal(0f, h.content.transform.localEulerAngles.z, 3);

            s.OnShuffleAppearTween();
            // The appear tween starts from zero scale, so right after the call the tile is still
            // at zero. After half a second it is at full scale with no rotation left.
            Assert.Equal(Vector3.zero, s.transform.localScale);
            Engine.Run(0.5f);
            Assert.Equal(Vector3.one, s.transform.localScale);
            Assert.Equal(0f, s.transform.eulerAngles.z, 3);

            // The played-sound list is cleared first so that sounds from the earlier tweens don't
            // count. The drop-in must then add exactly one sound.
            AudioUtils.Played.Clear();
            Vector3 target = h.transform.localPosition;
            h.TweenOnInit(target + new Vector3(0, 900, 0), target, 0f, true);
            // A single frame is enough to move the tile off its start point, but it has not yet
            // reached the target. The 0.6 s run that follows lands it exactly on target.
            Engine.Step();
            Assert.NotEqual(target, h.transform.localPosition);
            Engine.Run(0.6f);
            Assert.Equal(target, h.transform.localPosition);
            Assert.Equal(new[] { "huaci_10" }, AudioUtils.Played);
        }

        [Fact]
        public void RewardFollowsTheModeAndIsRemoved()
        {
            CharButton b = At(1, 2);
            // Arcade mode, set in the constructor, gives the coin item, which shows fully opaque
            // when it appears.
            b.SetReward(true);
            Assert.True(b.WithReward);
            Assert.NotNull(b.NormalCoin);
            Assert.Equal(1f, b.NormalCoin.GetComponent<CanvasGroup>().alpha);
            b.ShowRewardEffect(false);
            Engine.Run(0.4f);
            Assert.Equal(0f, b.NormalCoin.GetComponent<CanvasGroup>().alpha);
            // Removing the reward empties the reward layer at once and clears the NormalCoin
            // reference.
            b.SetReward(false);
            Assert.Equal(0, b.rewardLayer.childCount);
            Assert.Null(b.NormalCoin);

            // In Daily mode the same call places a PuzzleStarItem instead, and with false as the
            // second argument its alpha starts at 0.
            GameApp.Mode = GameMode.Daily;
            b.SetReward(true, false);
            Assert.Equal("PuzzleStarItem", b.rewardLayer.GetChild(0).name);
            Assert.Equal(0f, b.PuzzleStar.GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void LevelMessagesReachTheTiles()
        {
            CharButton first = At(0, 2), other = At(1, 2);
            // Getting ready for the drop-down hides the bottom image only on first-letter tiles:
            // (0, 2) is C of COW, while (1, 2) stays opaque.
            scene.buttons.ForEach(b => b.ReadyForDropDown());
            Assert.Equal(0f, first.bottomImage.color.a);
            Assert.Equal(1f, other.bottomImage.color.a);
            // The drop-over message reaches the tiles through the message manager, and within 0.6
            // s it fades the hidden bottom back to full alpha.
            MessageEventMgr.Instance.SendMessageEvent("msg_levelinitdropover");
            Engine.Run(0.6f);
            Assert.Equal(1f, first.bottomImage.color.a, 3);
        }

        [Fact]
        public void RowsHoldTilesByTheirYKeepingTheirPlace()
        {
            Transform rows = scene.rows.transform;
            Assert.Equal(9, rows.childCount);
            CharButton c = At(0, 2), f = At(0, 0);
            // The rows container holds 9 rows, and the row for y is at index 8 - y. For example, y
            // 2 gives child 6 and y 0 gives child 8.
            Assert.Same(rows.GetChild(8 - 2), c.transform.parent);
            Assert.Same(rows.GetChild(8), f.transform.parent);
        }
    }
}
