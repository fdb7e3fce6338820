/*
 * Picks the car's body sprite for the current stage and turns each 2D trigger or collision contact
 * into a score change or a call on the player's movement component, chosen by the other object's
 * tag. Start must run before any contact, since most branches use the movement component that
 * Start caches.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AssemblyCSharp;

public class CarBody : MonoBehaviour {

    public Sprite[] bodySprites;
    private PlayerMovement playerMvmt;

    // Use this for initialization
    void Start () {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        playerMvmt = player.GetComponent("PlayerMovement") as PlayerMovement;

        int stageIndex = LevelManager.getInstance().getStageNumber();
        // Stages 0 and 1, or a stage past the end of the array, keep the default sprite; stage 2
        // uses bodySprites[0] and stage 3 uses bodySprites[1].
        bool isValidLevel = stageIndex > 1 && stageIndex - 2 < bodySprites.Length;
        if(isValidLevel){
            SpriteRenderer renderer = this.renderer as SpriteRenderer;
            renderer.sprite = bodySprites[ stageIndex - 2 ];
        }
    }
	
	// Update is called once per frame
	void Update () {
	}

    void OnTriggerEnter2D(Collider2D collider){
        if(collider.tag.Equals("ScoreTrigger")){
            // Disabling the trigger stops it from adding its score again on a later contact.
            collider.enabled = false;  
            ScoreTrigger scoreTrigger = collider.gameObject.GetComponent("ScoreTrigger") as ScoreTrigger;
            ScoreManager.getInstance().addToScore(scoreTrigger.score);

        } else if(collider.tag.Equals("Rock")){
            playerMvmt.hitRock();
        
        } else if(collider.tag.Equals("Mine")){
            playerMvmt.hitMine(collider.gameObject);
        
        } else if(collider.tag.Equals("MonsterInHole")) {
            playerMvmt.hitMonsterInHole();
        } else if(collider.tag.Equals("Tank")) {
            playerMvmt.hitTank();
        } else if(collider.tag.Equals("TankBullet")) {
            playerMvmt.hitTankBullet();
        } else if(collider.tag.Equals("Hovercar")) {
            playerMvmt.hitHovercar();
        } else if(collider.tag.Equals("LevelText")) {
            collider.enabled = false;
            TextMesh textMesh = collider.GetComponent<TextMesh>();
            textMesh.color = UIUtil.levelTextHitColor();
            playerMvmt.hitLevelText();

        } else if(collider.tag.Equals("TutorialTrigger")) {
            // Unity defers Destroy until later in the frame, so the next line still finds the
            // TutorialTrigger component.
            Destroy(collider.gameObject);
            TutorialTrigger tutorialTrigger = collider.gameObject.GetComponent<TutorialTrigger>();
            playerMvmt.hitTutorialTrigger(tutorialTrigger.tutorialTextType);
        }

    }



    void OnCollisionEnter2D(Collision2D c){
        if(c.gameObject.tag.Equals("Boulder")){
            playerMvmt.hitBoulder();
            // In god mode the boulder's collider is switched off, so it stops colliding with the
            // car.
            if(playerMvmt.godMode){
                c.collider.enabled = false;
            }
        } else if (c.gameObject.tag.Equals("Meteor")) {
            playerMvmt.hitMeteor();
            if(playerMvmt.godMode){
                c.collider.enabled = false;
            }
        }
    }
}
