/*
 * Runs a grow, wait, shrink effect on its object's vertical scale while the parent Animator's
 * "isShown" bool is true. OnEnable collapses y to zero and resets the step counter. Update then
 * grows y to 1, waits PrizesTable.instance.panelEffectDuration seconds, and shrinks y back to 0.
 * Finally it asks PrizesTable to switch panels and deactivates itself, so the cycle restarts only
 * when the object is enabled again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeTablePanelEffect : MonoBehaviour {

	private Vector3 scale ;
	private float initWaitTime ;
	private int step ;
	private Animator animator ;

	void OnEnable () {

		animator = GetComponentInParent<Animator>();

		scale = transform.localScale ;
		scale.y = 0f ;
		transform.localScale = scale ;

		initWaitTime = 0 ;
		step = 0 ;

	}

	void Update () {

		if( animator.GetBool( "isShown" ) )
		{
			switch ( step )
			{
			case 0 : Fade( 1f ) ;
				break ;
				
			case 1 : Wait( PrizesTable.instance.panelEffectDuration ) ;
				break ;
				
			case 2 : Fade( 0f ) ;
				break ;
				
			case 3 : PrizesTable.instance.SwitchPanel() ;
				gameObject.SetActive( false ) ;
				break ;
			}
		}
	}

	private void Fade( float _target ){
		// Each frame closes half the remaining gap, so growing from 0 leaves gaps of 0.5, 0.25 and
		// so on, and after seven frames the gap (about 0.008) is below 0.01 and y snaps to the
		// target.
		if( Mathf.Abs( scale.y - _target ) > 0.01 )
		{
			scale.y = Mathf.Lerp( scale.y, _target, 0.5f ) ;
			transform.localScale = scale ;
		}
		else
		{
			scale.y = _target ;
			transform.localScale = scale ;
			step ++ ;
		}
	}

	private void Wait ( float _seconds ){
		// Zero means the wait has not started yet. The start time is reset only in OnEnable.
		if( initWaitTime == 0 )
		{
			initWaitTime = Time.time ;
		}
		if( Time.time >= initWaitTime + _seconds ){
			step ++ ; 
		}
	}
}
