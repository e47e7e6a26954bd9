/*
 * Manages the tray of blocks the player picks from, with numRandomBlocks slots. Awake spaces the
 * slot containers evenly across the RectTransform width. RandomBlocks creates blocks from saved
 * BlockData or random shapes, parks each off to the right, and tweens every listed block into the
 * slot matching its list index. In CanRotate mode it also wires one rotate button per slot.
 * RemoveBlock, ReplaceBlockWithSmallBlock and Reset change listBlocks and detach a block's rotate
 * listener before its button is reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockList : MonoBehaviour
{
	/// <summary>
	/// Holds block GameObjects. A block's index in the list is its slot index on screen.
	/// </summary>
	public ArrayList listBlocks;
	float maxHeight;
	/// <summary>
	/// Tray height divided by maxHeight, applied to every block so the tallest allowed shape fits.
	/// </summary>
	float scale;
	float blockListHeight;
	public GameObject blockPrefab;
	public GameObject tilePrefab;
	bool renderedButton;
	private int numRandomBlocks = 3;
	public UnityEngine.UI.Button[] buttonRotates;
	public GameObject[] blockContainers;

	// Use this for initialization
	void Awake ()
	{
		// An existing list is kept; a new one is created only when none is set.
		if (listBlocks == null) {
			listBlocks = new ArrayList ();
		}
		RectTransform rect = GetComponent<RectTransform> ();
		var rectSize = rect.rect.size;
		blockListHeight = rectSize.y;

		var bound = Utilities.OrthographicBounds ();
		float blockContainerWidth = rectSize.x;
		// This is the width of one slot. With a width of 3, each slot is 1 wide and slot i is
		// centred at 1 * (i + 0.5) - 1.5, which gives -1, 0 and 1.
		float blockContainerCenterX = blockContainerWidth / (numRandomBlocks * 1.0F);
		if (blockContainers != null) {
			for (int i = 0; i < blockContainers.Length; i++) {
				if (blockContainers [i] != null) {
					var localPosition = new Vector3 ();
					localPosition.x = blockContainerCenterX * (i + 0.5F) - blockContainerWidth / 2;
					localPosition.y = -0.05F;
					blockContainers [i].transform.localPosition = localPosition;
				}
			}
		}
	}



	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Returns the block with the most tiles. Ties keep the earliest one, and an empty list gives
	/// null.
	/// </summary>
	public GameObject GetBiggestBlockObj() {
		int maxScored = 0;
		GameObject result = null;
		foreach (GameObject blockObject in listBlocks) {
			Block block = blockObject.GetComponent<Block> ();
			int cnt = block.getPointScrored ();
			if (cnt > maxScored) {
				maxScored = cnt;
				result = blockObject;
			}
		}

		return result;
	}

	public void UpdateSkin() {
		foreach (GameObject blockObject in listBlocks) {
			if (blockObject) {
				Block b = blockObject.GetComponent<Block> ();
				b.UpdateSkin ();
			}
		}
	}

	/// <summary>
	/// In modes other than Hard and DoubleCross, the tray refills only once it is empty. In Hard
	/// and DoubleCross it refills whenever a slot is free. Given BlockData is added as is, whatever
	/// the count.
	/// </summary>
	public void RandomBlocks (BlockData[] listBlockData)
	{
		if (GameController.gameMode != GameController.GameMode.Hard && GameController.gameMode != GameController.GameMode.DoubleCross && listBlocks.Count > 0) {
			// keep blocks
			return;
		} else if (listBlocks.Count == numRandomBlocks) {
			// keep blocks
			return;
		}

		AudioManager.PlaySound (AudioManager.Instance ().newBlocks);
		if (GameController.gameMode == GameController.GameMode.DoubleCross) {
			// Example: a tray height of 2 with tileHeight 1 gives maxHeight 6.5 and a scale of
			// about 0.31; DoubleCross uses 5.5 tiles instead.
			maxHeight = Board.tileHeight * 5.5F;
		} else {
			maxHeight = Board.tileHeight * 6.5F;
		}
		scale = blockListHeight / maxHeight;

		RectTransform rect = GetComponent<RectTransform> ();
		float blockContainerWidth = rect.rect.size.x;
		float blockContainerCenterX = blockContainerWidth / (numRandomBlocks * 1.0F);

		Board boardScript = GameController.instance.board.GetComponent<Board> ();
		int needThisLen = numRandomBlocks - listBlocks.Count;
		// One random slot among the new ones is picked to get a shape tested against the board.
		int isUseSmallIndex = Random.Range(0, numRandomBlocks);
		if (listBlockData != null) {
			for (int i = 0; i < listBlockData.Length; i++) {
				Vector3 localPosition;
				localPosition = new Vector3 ();
				// First, we move it to right side of blocklist
				localPosition.x = blockContainerWidth * 1.5F;

				GameObject newBlock = Instantiate (blockPrefab) as GameObject;
				Block blockScript = newBlock.GetComponent<Block> ();
				// The saved blockColor is passed as the shape index.
				blockScript.RandomBlock (false, listBlockData [i].matrix, listBlockData [i].blockColor);
				if (GameController.instance.isTutorial) {
					// In tutorial step 0, every block but the second is faded.
					if (GameController.instance.stepTutorial == 0 && i != 1) {
						blockScript.Disable ();
					}
				}
				newBlock.transform.parent = gameObject.transform;
				localPosition.y = 0;

				newBlock.transform.localPosition = localPosition;

				listBlocks.Add (newBlock);
			}
		} else {

			for (int i = 0; i < needThisLen; i++) {
				Vector3 localPosition;
				localPosition = new Vector3 ();
				// First, we move it to right side of blocklist
				localPosition.x = blockContainerWidth * 1.5F;

				GameObject newBlock = Instantiate (blockPrefab) as GameObject;
				Block blockScript = newBlock.GetComponent<Block> ();
                // This branch runs only when CheckGameOver returns null. Ten normal shapes are
                // tried until one passes CheckMatrixCanFillInBoard. If none passes, an eleventh
                // pass takes a small shape without testing it.
                if (GameController.gameMode != GameController.GameMode.Hard && GameController.gameMode != GameController.GameMode.DoubleCross
                    && i == isUseSmallIndex && boardScript.CheckGameOver() == null) {
                    int maxGenerateTime = 0, idx;
                    int[,] matrixData = null;
                    do {
                        if (maxGenerateTime == 10) {
                            matrixData = BlockRandomData.getRandomShapeData (true, out idx);
                            break;
                        }
                        matrixData = BlockRandomData.getRandomShapeData (false, out idx);
                        maxGenerateTime++;
                    } while(!boardScript.CheckMatrixCanFillInBoard (matrixData));

                    blockScript.RandomBlock (false, matrixData, idx);
				} else {
					blockScript.RandomBlock (false, null, 0);
				}
				newBlock.transform.parent = gameObject.transform;
				localPosition.y = 0;
				newBlock.transform.localPosition = localPosition;

				listBlocks.Add (newBlock);
			}
		}

		// Every listed block is laid out again, including ones kept from before, so the blocks
		// shift left to close gaps by list index.
		int index = 0;
		foreach (GameObject block in listBlocks) {
			Block blockScript = block.GetComponent<Block> ();

			Vector3 newPos = new Vector3();
			newPos.x = (blockContainerCenterX * (index + 0.5F)) - blockContainerWidth / 2;
			newPos.y = 0;

			if(GameController.gameMode == GameController.GameMode.CanRotate) {
				Vector3 buttonPos = newPos;
				// The button goes half the tray height below the slot centre. The point is
				// converted from local to world to screen, because the button is positioned in
				// screen coordinates.
				buttonPos.y = -blockListHeight / 2;
				buttonPos = UnityEngine.Camera.main.WorldToScreenPoint (transform.TransformPoint (buttonPos));

				var button = GameController.instance.buttonRotates [index];
				button.gameObject.SetActive (true);
				button.enabled = true;
				button.transform.position = buttonPos;
                // The listener this block added earlier is removed from its previous button before
                // the slot's button gets a new one.
                if(blockScript.rotateButtonAction != null) {
                    blockScript.rotateButton.onClick.RemoveListener(blockScript.rotateButtonAction);
                    blockScript.rotateButtonAction = null;
                }
                // The lambda captures this iteration's block object.
                var block2 = block;
                UnityEngine.Events.UnityAction action = () => {
                    RotateBlock(block2);
                };
                button.onClick.AddListener(action);
				blockScript.rotateButtonAction = action;
				blockScript.rotateButton = button;
				// The button is clickable only if turning the block would change its shape.
				button.interactable = blockScript.CheckBlockCanRotate ();
			}

			blockScript.posInBlockList = transform.TransformPoint (newPos);
			block.transform.localScale = Vector3.one * scale;
			iTween.MoveTo (block, blockScript.posInBlockList, 0.5F);

			index++;
		}

		if (!renderedButton) {
			renderedButton = true;
		}
	}

	/// <summary>
	/// Ignored while a block is being dragged. matrix is rotated at once, while isRunningEffect
	/// stays true until the quarter-second visual turn ends.
	/// </summary>
	void RotateBlock(GameObject block) {
		if (GameController.instance.gameObjectToDrag) {
			return;
		}
		GameController.instance.isRunningEffect = true;
		AudioManager.PlaySound (AudioManager.Instance ().buttonClicked);
		GameController.instance.DisableBlockHint ();
		float currentDegree = block.GetComponent<Block> ().RotateBy90 ();
		// iTween calls RotateBlockReal on this tray's GameObject when the tween completes.
		iTween.RotateTo (block, iTween.Hash ("rotation", new Vector3 (0, 0, -currentDegree), "time", 0.25F, "onComplete", "RotateBlockReal", "onCompleteParams", block, "onCompleteTarget", gameObject));
	}

	void RotateBlockReal(GameObject block) {
		GameController.instance.isRunningEffect = false;
	}

    /// <summary>
    /// In CanRotate mode the button is disabled and its listener detached. RandomBlocks(null) then
    /// refills or re-lays the tray under its mode rules; outside Hard and DoubleCross it returns
    /// early while blocks remain.
    /// </summary>
    public void RemoveBlock(GameObject block) {
        listBlocks.Remove(block);
		if (GameController.gameMode == GameController.GameMode.CanRotate) {
			Block blockScript = block.GetComponent<Block> ();
			if (blockScript.rotateButton) {
				blockScript.rotateButton.enabled = false;
				blockScript.rotateButton.onClick.RemoveListener (blockScript.rotateButtonAction);
				blockScript.rotateButtonAction = null;
			}
		}
        Destroy(block);
		RandomBlocks (null);
    }

	/// <summary>
	/// The block must be in listBlocks. A small random block takes its list index and slot position
	/// and tweens there over one second; in CanRotate mode it also takes over the old rotate button
	/// with a fresh listener.
	/// </summary>
	public void ReplaceBlockWithSmallBlock(GameObject block) {
		Vector3 position = block.transform.position;
		int blockIndexInBlockList = listBlocks.IndexOf (block);
		GameObject newBlock = Instantiate (blockPrefab, position, gameObject.transform.rotation) as GameObject;
		Block blockScript = newBlock.GetComponent<Block> ();
		blockScript.RandomBlock (true, null, 0);
		newBlock.transform.parent = gameObject.transform;
		newBlock.transform.localScale = Vector3.one * scale;
		listBlocks[blockIndexInBlockList] = newBlock;
		Block oldBlockScript = block.GetComponent<Block> ();
		Vector3 oldPosInBlockList = oldBlockScript.posInBlockList;
		// Destroy is deferred until the end of the frame, so oldBlockScript can still be read
		// below.
		Destroy (block);
		blockScript.posInBlockList = oldPosInBlockList;
		if (oldBlockScript.rotateButtonAction != null) {
			oldBlockScript.rotateButton.onClick.RemoveListener (oldBlockScript.rotateButtonAction);
			blockScript.rotateButton = oldBlockScript.rotateButton;
			blockScript.rotateButton.interactable = blockScript.CheckBlockCanRotate ();
			var newAction = new UnityEngine.Events.UnityAction (() => {
				RotateBlock (newBlock);
			});
			blockScript.rotateButtonAction = newAction;
			blockScript.rotateButton.onClick.AddListener (newAction);
			oldBlockScript.rotateButtonAction = null;
		}
		iTween.MoveTo (newBlock, oldPosInBlockList, 1.0F);
	}

    /// <summary>
    /// Detaches every block listener, destroys the blocks, clears every rotate button, then
    /// refills. With an empty list, RandomBlocks creates a full set in every mode.
    /// </summary>
    public void Reset() {
        
        for (int i = 0; i < listBlocks.Count; i++) {
            var block = (GameObject)listBlocks [i];
            var script = block.GetComponent<Block> ();
            if (script.rotateButton != null && script.rotateButtonAction != null) {
                script.rotateButton.onClick.RemoveListener (script.rotateButtonAction);
            }
            Destroy (block);
        }
        listBlocks.Clear ();

        foreach (var btnRotate in buttonRotates) {
            btnRotate.onClick.RemoveAllListeners ();
        }

        RandomBlocks (null);
    }
}
