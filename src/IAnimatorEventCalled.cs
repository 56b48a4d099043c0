/// <summary>
/// Callbacks for animator events: plain or indexed calls, resets, attack timing, creature animation
/// and sound by source string.
/// </summary>
public interface IAnimatorEventCalled
{
		void OnCalled();

		void OnCalled(int i);

		void AgentReset();

		void SimpleReset();

		void AnimatorEventInit();

		void CreatureAnimCall(int i, CreatureBase script);

		void AttackCalled(int i);

		void AttackDamageTimeCalled();

		void SoundMake(string src);
}
