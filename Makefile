# Builds the native stand-ins, every C# project and runs the tests; see README.md.
BIN := $(CURDIR)/bin
XUNIT := $(HOME)/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
NATIVE := $(wildcard stubs/*/Makefile)

.PHONY: all native build test clean

all: build

native:
	@mkdir -p $(BIN)
	@for m in $(NATIVE); do $(MAKE) -C $$(dirname $$m) OUT=$(BIN) || exit 1; done

build: native
	dotnet build welbeRo.slnx -nologo -v q

# The runner's totals are summed into one closing line "N passed, N failed, N skipped".
test: build
	MONO_IOMAP=all xvfb-run -a mono $(XUNIT) $(wildcard $(BIN)/*.Tests.dll) -noshadow -parallel none > $(BIN)/test.log 2>&1; \
	rc=$$?; cat $(BIN)/test.log; \
	awk -F'[:,] *' '/^ +[^ ]+ +Total:/ { t += $$2; e += $$4; f += $$6; s += $$8 } \
	  END { printf "%d passed, %d failed, %d skipped\n", t - e - f - s, e + f, s }' $(BIN)/test.log; \
	exit $$rc

clean:
	rm -rf $(BIN) */obj */*/obj */*/*/obj
