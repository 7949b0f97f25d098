/*
 * Stand-in for the one kernel32.dll function that DorsaNia calls (Output.Initialize):
 * Mono has no AttachConsole. Built into libkernel32.so and preloaded with LD_PRELOAD, it is
 * found before Mono's internal kernel32 mapping. There is no parent console to attach to:
 * output already reaches the terminal, so it answers 0 (not attached).
 */
int AttachConsole(unsigned int processId)
{
    (void)processId;
    return 0;
}
